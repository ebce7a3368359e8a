/*
 * Models a conditional expression with a Boolean guard, a value for when the guard holds, and an
 * optional value for when it does not. The true branch sets the result kind. Validation, child
 * listing and AST conversion each skip a missing false branch, and the AST form puts a null
 * constant in its place.
 */
using System.Runtime.CompilerServices;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Functions.Conditional;

public record FunctionIf : FunctionBase
{
    public FunctionIf(
        ExpressionNodeId? id,
        ExpressionNode guard,
        ExpressionNode whenTrue,
        ExpressionNode? whenFalse)
        : base(id, FunctionType.If)
    {
        Guard = guard;
        WhenTrue = whenTrue;
        WhenFalse = whenFalse;
        // The result kind is set once, from the true branch. Validate then requires WhenFalse to
        // have this same kind, so either branch yields a value of this kind.
        DataKind = WhenTrue.DataKind;
    }

    public override DataKind DataKind { get; }

    public ExpressionNode Guard { get; init; }

    public ExpressionNode WhenTrue { get; init; }

    public ExpressionNode? WhenFalse { get; init; }

    public override IEnumerable<(ExpressionNode, MessageDetails)> Validate(IValidationContext context)
        => this.CheckFunctionArguments(
        [
            (Guard, "guard", [DataKind.Boolean]),
            (WhenTrue, "when true", [DataKind.Ordinal, DataKind.Nominal, DataKind.Numeric, DataKind.Timestamp, DataKind.Percentage, DataKind.Currency, DataKind.Duration]),
            ..WhenFalse is null
                ? Array.Empty<(ExpressionNode, string, DataKind[])>()
                : [(WhenFalse, "when false", [WhenTrue.DataKind])]
        ]);

    /// <summary>
    /// With no false branch, a failing guard yields null, which is the ConstantNull used in
    /// ToAstExpression. So a missing WhenFalse counts as possibly returning null.
    /// </summary>
    public override bool MayReturnNull() => WhenTrue.MayReturnNull() || (WhenFalse?.MayReturnNull() ?? true);

    public override IEnumerable<ExpressionNode> ListChildren()
    {
        yield return Guard;
        yield return WhenTrue;
        if (WhenFalse is not null) { yield return WhenFalse; }
    }

    public override IExpression ToAstExpression(IAstExpressionResolver resolver)
        => new IfNode(
            Guard.ToAstBoolean(resolver),
            WhenTrue.ToAstExpression(resolver),
            WhenFalse?.ToAstExpression(resolver) ?? new ConstantNull());
}
