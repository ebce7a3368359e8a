/*
 * Models COUNT(argument) as a unary function marked as an aggregation, so callers that check
 * IsAggregation treat it like other aggregates. Rewriting handles the single argument first.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Ast;

/// <summary>
/// Count function
///
/// E.g. COUNT(column)
/// </summary>
public record Count(IExpression Argument) : UnaryFunction(Argument)
{
    public override bool IsAggregation => true;

    public override SqlFragment Operation() => new("COUNT");

    public override INode HandleNode(Func<INode, INode> handler)
    {
        var changed = false;
        var argument = Argument;
        if (Argument != null)
        {
            argument = (IExpression)Argument.HandleNode(handler);
            changed = changed || !ReferenceEquals(argument, Argument);
        }
        // A new Count is created only if the argument's rewrite returned a different instance.
        // Otherwise the handler receives this node, which keeps unchanged trees identical by
        // reference.
        return handler(changed ? new Count(argument) : this);
    }
}
