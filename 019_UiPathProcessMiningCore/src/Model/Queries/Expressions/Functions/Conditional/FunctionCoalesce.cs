/*
 * Represents a coalesce over an ordered list of operand expressions. It takes its data kind from
 * the first operand and checks every operand against that kind. It lowers itself to an AST
 * expression whose shape depends on how many operands it holds.
 */
using System.Diagnostics;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Functions.Conditional;

public sealed record FunctionCoalesce : FunctionBase
{
    private const int MinArgumentCount = 2;
    private const int MaxArgumentCount = 8;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly DataKind dataKind;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IReadOnlyCollection<ExpressionNode> list;

    /// <summary>
    /// Initializes a new instance of the <see cref="FunctionCoalesce"/> record.
    /// </summary>
    /// <param name="id">The identifier of the function.</param>
    /// <param name="list">The <see cref="ExpressionNode"/> operands.</param>
    public FunctionCoalesce(ExpressionNodeId? id, IEnumerable<ExpressionNode> list)
        : base(id, FunctionType.Coalesce)
    {
        this.List = [.. list];

        // With no operands the kind falls back to Nominal, which matches the typed null that
        // ToAstExpression emits when the list is empty.
        this.dataKind = this.List.FirstOrDefault()?.DataKind ?? DataKind.Nominal;
    }

    public override DataKind DataKind => this.dataKind;

    /// <summary>
    /// Gets the <see cref="ExpressionNode"/> operands.
    /// </summary>
    public IReadOnlyCollection<ExpressionNode> List
    {
        get => this.list;
        init => this.list = value;
    }

    public override IEnumerable<(ExpressionNode, MessageDetails)> Validate(IValidationContext context)
    {
        var firstKind = this.DataKind;
        // Each operand is checked against the first operand's kind and labelled by its 1-based
        // position, so three operands get the labels "1", "2" and "3".
        foreach (var result in this.CheckFunctionArguments(this.List.Select((x, i) => (x, $"{i + 1}", new[] { firstKind }))))
        {
            yield return result;
        }
    }

    /// <summary>
    /// The coalesce can be null only when every operand can; All returns true on an empty list,
    /// which agrees with the typed null emitted for zero operands.
    /// </summary>
    public override bool MayReturnNull() => this.List.All(x => x.MayReturnNull());

    public override IEnumerable<ExpressionNode> ListChildren() => this.List;

    public override IExpression ToAstExpression(IAstExpressionResolver resolver)
        => this.List.Count switch
        {
            0 => new Cast(new ConstantNull(), DataKind.Nominal.RepresentativeDatabaseType().ToAst()),
            1 => this.List.First().ToAstExpression(resolver),
            _ => new Coalesce(this.List.Select(expression => resolver.ResolveExpression(expression)).ToList())
        };
}
