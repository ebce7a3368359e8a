/*
 * Models text concatenation of a list of expressions and translates it into a query syntax tree.
 * Validation requires every argument to be nominal and allows at most eight of them. Translation
 * returns null as soon as any argument is null, so one null argument makes the whole result null.
 */
using System.Globalization;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Utils;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Functions.Text;

public record FunctionConcat : FunctionBase
{
    private const int MaxArgumentCount = 8;

    public FunctionConcat(ExpressionNodeId? id, IEnumerable<ExpressionNode> list)
        : base(id, FunctionType.Concat)
    {
        // AddRange enumerates the incoming sequence once, so later validation and translation work
        // on a fixed collection rather than re-running a lazy source.
        var expressionList = new List<ExpressionNode>();
        expressionList.AddRange(list);
        List = [.. expressionList];
    }

    public override DataKind DataKind => DataKind.Nominal;

    public IReadOnlyCollection<ExpressionNode> List { get; init; }

    public override IEnumerable<(ExpressionNode, MessageDetails)> Validate(IValidationContext context)
    {
        // Labels are 1-based positions, so a wrong kind in the second argument is reported against
        // label "2".
        foreach (var message in this.CheckFunctionArguments(
            List.Select((x, i) => (expression: x, label: $"{i + 1}", new[] { DataKind.Nominal }))))
        {
            yield return message;
        }

        // This runs after the per-argument checks, so type messages come before the count message.
        // For nine arguments it reports count "9" with min "0" and max "8".
        if (List.Count > MaxArgumentCount)
        {
            yield return (this,
                new MessageDetails(
                    ErrorMessageKeys.UnsupportedNumberOfArguments,
                    new Dictionary<string, string>
                    {
                        ["function"] = Function.GetEnumMemberValue(),
                        ["count"] = List.Count.ToString(CultureInfo.InvariantCulture),
                        ["min"] = "0",
                        ["max"] = MaxArgumentCount.ToString(CultureInfo.InvariantCulture),
                    }));
        }
    }

    /// <summary>
    /// An empty list counts as nullable because translation turns zero arguments into a typed null
    /// constant.
    /// </summary>
    public override bool MayReturnNull() => List.Any(x => x.MayReturnNull()) || List.Count == 0;
    
    public override IEnumerable<ExpressionNode> ListChildren() => List;

    /// <summary>
    /// With three arguments a, b, c this yields: if a, b or c is null then null, else concat(a, b,
    /// c). A single argument is translated as itself, and no null guard is needed there.
    /// </summary>
    public override IExpression ToAstExpression(IAstExpressionResolver resolver)
        => List.Count switch
        {
            0 => new Cast(new ConstantNull(), DataKind.RepresentativeDatabaseType().ToAst()),
            1 => List.First().ToAstExpression(resolver),
            _ => new IfNode(
                new OrNode([..
                    List.Select(expression
                        => new IsNullOperator(resolver.ResolveExpression(expression)))]),
                new ConstantNull(),
                new Concat(new List<IExpression>(
                    List.Select(expression => resolver.ResolveExpression(expression))))),
        };
}
