/*
 * Serves as the base for comparisons that test equality, such as Unequal. The result kind is
 * always Boolean, and validation adds operand rules after the inherited messages: each side must
 * have one of seven listed kinds, and the right side must have the left side's kind.
 */
using System;
using System.Collections.Generic;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Operators.Relational {
    public abstract record OperatorRelationalEquality : OperatorRelational, IEquatable<OperatorRelationalEquality>
    {
        protected override Type EqualityContract => typeof(OperatorRelationalEquality);
        
        private readonly DataKind _kind1 = DataKind.Boolean;
        
        protected OperatorRelationalEquality(ExpressionNodeId? id, OperatorType operation, ExpressionNode left, ExpressionNode right)
            : base(id, operation, left, right)
        {}
        
        public override DataKind DataKind => _kind1;
        
        public override IEnumerable<(ExpressionNode, MessageDetails)> Validate(IValidationContext context) {
            foreach (var message in base.Validate(context)) {
                yield return message;
            }

            foreach (var message in this.CheckFunctionArguments([
                         (Left, "left", new[] { DataKind.Nominal, DataKind.Ordinal, DataKind.Numeric, DataKind.Duration, DataKind.Currency, DataKind.Percentage, DataKind.Timestamp }),
                         (Right, "right", new[] { DataKind.Nominal, DataKind.Ordinal, DataKind.Numeric, DataKind.Duration, DataKind.Currency, DataKind.Percentage, DataKind.Timestamp }),
                         (Right, "right", new[] { Left.DataKind })])) 
            {
                yield return message;
            }
        }
    }
}
