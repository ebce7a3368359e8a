/*
 * Defines the not-equal comparison as a DTO and a model record. The DTO converts its operand DTOs
 * into an OperatorUnequal, which inherits the equality validation and lowers itself into a
 * BooleanOperatorUnequal AST node.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Operators.Relational {
    public sealed record OperatorUnequalDto : OperatorRelationalEqualityDto, IEquatable<OperatorUnequalDto>
    {
        protected override Type EqualityContract => typeof(OperatorUnequalDto);
        
        [SetsRequiredMembers]
        private OperatorUnequalDto(OperatorUnequalDto original) : base(original)
        {}
        public OperatorUnequalDto() {}
        
        public override OperatorType Operation => OperatorType.Unequal;
        
        public override OperatorUnequal ToModel(IAppObjectResolver resolver) => new(Id, Left.ToModel(resolver), Right.ToModel(resolver));
    }

    public sealed record OperatorUnequal : OperatorRelationalEquality, IEquatable<OperatorUnequal>
    {
        protected override Type EqualityContract => typeof(OperatorUnequal);
        
        public OperatorUnequal(ExpressionNodeId? id, ExpressionNode left, ExpressionNode right) : base(id, OperatorType.Unequal, left, right) {}
        private OperatorUnequal(OperatorUnequal original) : base(original) {}

        public override IBooleanExpression ToAstBoolean(IAstExpressionResolver resolver) {
            // Operands are lowered with ToAstExpression rather than ToAstBoolean, because the
            // operands are compared values such as numbers or timestamps; only the comparison's
            // own result is Boolean.
            return new BooleanOperatorUnequal(Left.ToAstExpression(resolver), Right.ToAstExpression(resolver));
        }
    }
}
