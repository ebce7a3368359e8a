/*
 * Abstract base for unary relational functions, whose result kind is fixed to Boolean and sealed
 * so subclasses cannot change it. Validation accepts only an operand that is a direct field
 * reference. Any other operand yields one UnsupportedOperationArgument message that carries the
 * operand's node type and this function's type as enum member values.
 */
using System.Diagnostics;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Utils;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.ValueSource;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Functions.Relational;

public abstract record FunctionRelational : UnaryFunction
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly DataKind dataKind = DataKind.Boolean;

    protected FunctionRelational(ExpressionNodeId? id, FunctionType function, [ExpressionNodeSlot] ExpressionNode operand)
        : base(id, function, operand)
    {
    }

    public sealed override DataKind DataKind => this.dataKind;

    /// <summary>
    /// The operand must be a direct field reference.
    /// </summary>
    public override IEnumerable<(ExpressionNode, MessageDetails)> Validate(IValidationContext context)
    {
        // The method is an iterator, so this check runs only when the caller enumerates the
        // result. A valid operand yields an empty sequence.
        if (Operand is not FieldReference)
        {
            yield return (Operand, new MessageDetails(
                ErrorMessageKeys.UnsupportedOperationArgument,
                new Dictionary<string, string>
                {
                    ["expressionNodeType"] = Operand.Type.GetEnumMemberValue(),
                    ["expressionOperatorFunction"] = Function.GetEnumMemberValue()
                }));
        }
    }
}
