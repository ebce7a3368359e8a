/*
 * Models unary minus by reusing UnaryFunction with "-" as its operation. It is not an aggregation,
 * and its argument is rewritten before the handler sees the node.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public record Negation(IExpression Argument) : UnaryFunction(Argument)
{
    public override bool IsAggregation => false;

    public override SqlFragment Operation() => new("-");

    public override INode HandleNode(Func<INode, INode> handler)
    {
        var changed = false;
        var argument = Argument;
        if (Argument != null)
        {
            argument = (IExpression)Argument.HandleNode(handler);
            changed = changed || !ReferenceEquals(argument, Argument);
        }
        // A null argument is skipped. A new Negation is made only when the argument's rewrite
        // returned a different reference.
        return handler(changed ? new Negation(argument) : this);
    }
}
