/*
 * Serves as the base for comparisons that order values. It matches the equality base except that
 * Nominal is not among the accepted operand kinds; the result is Boolean, and both sides must
 * share a kind.
 */
using System;
using System.Collections.Generic;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Operators.Relational {
    public abstract record OperatorRelationalOrdering : OperatorRelational, IEquatable<OperatorRelationalOrdering>
    {
        protected override Type EqualityContract => typeof(OperatorRelationalOrdering);
        
        private readonly DataKind _kind1 = DataKind.Boolean;
        
        protected OperatorRelationalOrdering(ExpressionNodeId? id, OperatorType operation, ExpressionNode left, ExpressionNode right)
            : base(id, operation, left, right)
        {}
        
        public override DataKind DataKind => _kind1;
        
        public override IEnumerable<(ExpressionNode, MessageDetails)> Validate(IValidationContext context) {
            foreach (var message in base.Validate(context)) {
                yield return message;
            }

            // Nominal is left out of both lists, so a Nominal left operand is rejected here
            // although equality operators accept it. The final entry checks Right against
            // Left.DataKind, so a Timestamp compared with a Duration is refused.
            foreach (var message in this.CheckFunctionArguments([
                         (Left, "left", new[] { DataKind.Ordinal, DataKind.Numeric, DataKind.Duration, DataKind.Currency, DataKind.Percentage, DataKind.Timestamp }),
                         (Right, "right", new[] { DataKind.Ordinal, DataKind.Numeric, DataKind.Duration, DataKind.Currency, DataKind.Percentage, DataKind.Timestamp }),
                         (Right, "right", new[] { Left.DataKind })])) 
            {
                yield return message;
            }
        }
    }
}
