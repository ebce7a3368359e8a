using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Utils;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Functions.Relational;

/// <summary>
/// Function to check whether a value equals one of a list of expressions.
/// </summary>
public sealed record FunctionIn : FunctionBase
{
    /// <summary>
    /// Upper limit on list entries, not counting Value. The count message reports a minimum of 0.
    /// </summary>
    private const int MaxArgumentCount = 8;

    /// <inheritdoc />
    public override DataKind DataKind { get; } = DataKind.Boolean;

    /// <summary>
    /// Initializes a new instance of <see cref="FunctionIn"/>.
    /// </summary>
    /// <param name="id">The object ID.</param>
    /// <param name="value">The value under investigation.</param>
    /// <param name="list">The expressions or literals to compare the value to.</param>
    public FunctionIn(ExpressionNodeId? id, ExpressionNode value, IEnumerable<ExpressionNode> list)
        : base(id, FunctionType.In)
    {
        Value = value;
        // Materialised once, so Count and the repeated enumeration in validation and translation
        // do not re-run the caller's sequence, such as the lazy ToModel projection.
        List = [.. list];
    }
    
    /// <summary>
    /// The value under investigation.
    /// </summary>
    public ExpressionNode Value { get; init; }
    
    /// <summary>
    /// The expressions or literals to compare the value to.
    /// </summary>
    public IReadOnlyCollection<ExpressionNode> List { get; init; }

    /// <inheritdoc />
    public override IEnumerable<(ExpressionNode, MessageDetails)> Validate(IValidationContext context)
    {
        // Each list entry must have the same data kind as Value, not just any kind allowed for
        // Value. Labels are 1-based, so the first entry is reported as "list@1".
        foreach (var message in this.CheckFunctionArguments([
                     (Value, "value", new[]
                     {
                         DataKind.Ordinal,
                         DataKind.Nominal,
                         DataKind.Numeric,
                         DataKind.Timestamp,
                         DataKind.Percentage,
                         DataKind.Currency,
                         DataKind.Duration
                     }),
                     .. List.Select((x, i) =>
                         (x, $"list@{i + 1}", new[] { Value.DataKind }))
                 ]))
        {
            // Argument messages come first. The count check below still runs when argument
            // messages were yielded.
            yield return message;
        }
        // Only an excess of entries is reported. An empty list passes validation and translates to
        // a constant false rather than an IN over nothing.
        if (List.Count > MaxArgumentCount)
            yield return (
                this,
                new MessageDetails(
                    ErrorMessageKeys.UnsupportedNumberOfArguments,
                    new Dictionary<string, string>
                    {
                        ["function"] = Function.GetEnumMemberValue(),
                        ["count"] = List.Count.ToString(System.Globalization.CultureInfo.InvariantCulture),
                        ["min"] = 0.ToString(System.Globalization.CultureInfo.InvariantCulture),
                        ["max"] = MaxArgumentCount
                            .ToString(System.Globalization.CultureInfo.InvariantCulture)
                    }
                )
            );
    }

    /// <inheritdoc />
    public override bool MayReturnNull()
        => Value.MayReturnNull() || List.Any(x => x.MayReturnNull());

    /// <inheritdoc />
    public override IEnumerable<ExpressionNode> ListChildren()
        => new[] { Value }.Concat(List);

    /// <inheritdoc />
    public override IBooleanExpression ToAstBoolean(IAstExpressionResolver resolver)
        => List.Count != 0
            ? new InOperator(
                Value.ToAstExpression(resolver),
                new ExpressionList(
                    List.Select(x => x.ToAstExpression(resolver)).ToList()
                )
            )
            : new ConstantFalse();
}
