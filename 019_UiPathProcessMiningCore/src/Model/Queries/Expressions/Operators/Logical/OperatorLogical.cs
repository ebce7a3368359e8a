/*
 * Serves as the common base for two-operand logical operators such as And and Or. It fixes the
 * node's kind to Boolean and extends the inherited validation with a rule that each operand is
 * Boolean; messages are produced lazily, base ones first.
 */
using System;
using System.Collections.Generic;
using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Operators.Logical {
    public abstract record OperatorLogical : Operator, IEquatable<OperatorLogical>
    {
        protected override Type EqualityContract => typeof(OperatorLogical);
        
        private readonly DataKind _kind1 = DataKind.Boolean;
        
        protected OperatorLogical(ExpressionNodeId? id, OperatorType operation, ExpressionNode left, ExpressionNode right)
            : base(id, operation, left, right)
        {}

        public override DataKind DataKind => _kind1;
        
        public override IEnumerable<(ExpressionNode, MessageDetails)> Validate(IValidationContext context) {
            foreach (var message in base.Validate(context)) {
                yield return message;
            }

            // Each entry pairs an operand with a label and the kinds it may have; only Boolean is
            // allowed for either side.
            foreach (var message in this.CheckFunctionArguments([
                         (Left, "left", new[] { DataKind.Boolean }),
                         (Right, "right", new[] { DataKind.Boolean })])) 
            {
                yield return message;
            }
        }
    }
}
