/*
 * Defines logical AND in two layers: OperatorAndDto converts itself and its operand DTOs into an
 * OperatorAnd, and OperatorAnd lowers itself into an AST AndNode. The Boolean result kind and the
 * operand type rules come from the OperatorLogical base, so neither record checks its operands
 * itself.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Operators.Logical {
    public sealed record OperatorAndDto : OperatorLogicalDto, IEquatable<OperatorAndDto>
    {
        protected override Type EqualityContract => typeof(OperatorAndDto);
        
        [SetsRequiredMembers]
        private OperatorAndDto(OperatorAndDto original) : base(original)
        {}
        public OperatorAndDto() {}
        
        public override OperatorType Operation => OperatorType.And;
        
        public override OperatorAnd ToModel(IAppObjectResolver resolver) => new(Id, Left.ToModel(resolver), Right.ToModel(resolver));
    }

    public sealed record OperatorAnd : OperatorLogical, IEquatable<OperatorAnd>
    {
        protected override Type EqualityContract => typeof(OperatorAnd);
        
        public OperatorAnd(ExpressionNodeId? id, ExpressionNode left, ExpressionNode right) : base(id, OperatorType.And, left, right) {}
        private OperatorAnd(OperatorAnd original) : base(original) {}

        public override IBooleanExpression ToAstBoolean(IAstExpressionResolver resolver) {
            // Operands are lowered with ToAstBoolean and placed left then right in the node's
            // array, which relies on the base rule that both operands are Boolean.
            return new AndNode(new[] { Left.ToAstBoolean(resolver), Right.ToAstBoolean(resolver) });
        }
    }
}
