/*
 * Defines logical OR the same way as AND: OperatorOrDto builds an OperatorOr from converted
 * operands, and OperatorOr becomes an AST OrNode. The Boolean typing of the result and of both
 * operands is enforced by the OperatorLogical base rather than here.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Operators.Logical {
    public sealed record OperatorOrDto : OperatorLogicalDto, IEquatable<OperatorOrDto>
    {
        protected override Type EqualityContract => typeof(OperatorOrDto);
        
        [SetsRequiredMembers]
        private OperatorOrDto(OperatorOrDto original) : base(original)
        {}
        public OperatorOrDto() {}
        
        public override OperatorType Operation => OperatorType.Or;
        
        public override OperatorOr ToModel(IAppObjectResolver resolver) => new(Id, Left.ToModel(resolver), Right.ToModel(resolver));
    }

    public sealed record OperatorOr : OperatorLogical, IEquatable<OperatorOr>
    {
        protected override Type EqualityContract => typeof(OperatorOr);
        
        public OperatorOr(ExpressionNodeId? id, ExpressionNode left, ExpressionNode right) : base(id, OperatorType.Or, left, right) {}
        private OperatorOr(OperatorOr original) : base(original) {}

        public override IBooleanExpression ToAstBoolean(IAstExpressionResolver resolver) {
            // Both sides go through ToAstBoolean, never ToAstExpression, so each operand is
            // lowered as a condition; the array keeps left before right, so for a or b the
            // children appear in that order.
            return new OrNode(new[] { Left.ToAstBoolean(resolver), Right.ToAstBoolean(resolver) });
        }
    }
}
