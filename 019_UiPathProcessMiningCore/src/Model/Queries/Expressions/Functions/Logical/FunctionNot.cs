/*
 * Boolean negation of a single operand. The result kind is fixed to Boolean, validation requires a
 * Boolean operand, and lowering wraps the operand's boolean AST form in a Not.
 */
using System.Diagnostics;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Functions.Logical;

public sealed record FunctionNot : UnaryFunction
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly DataKind dataKind = DataKind.Boolean;

    public FunctionNot(ExpressionNodeId? id, [ExpressionNodeSlot] ExpressionNode operand)
        : base(id, FunctionType.Not, operand)
    {
    }

    public override DataKind DataKind => this.dataKind;

    public override IEnumerable<(ExpressionNode, MessageDetails)> Validate(IValidationContext context)
        => this.CheckFunctionArguments([(this.Operand, "operand", [DataKind.Boolean])]);

    /// <summary>
    /// The operand is lowered through its own ToAstBoolean, so the negation applies to its boolean
    /// form.
    /// </summary>
    public override IBooleanExpression ToAstBoolean(IAstExpressionResolver resolver)
        => new Not(this.Operand.ToAstBoolean(resolver));
}
