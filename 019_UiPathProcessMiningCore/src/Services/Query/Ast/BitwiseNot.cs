/*
 * Represents a non-aggregating bitwise complement whose SQL operator is the tilde, with the
 * rendering left to UnaryFunction; HandleNode rewrites the argument first and then passes the node
 * to the visitor.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Ast;

/// <summary>
/// BitwiseNot function.
/// </summary>
/// <param name="Argument">The argument.</param>
public record class BitwiseNot(IExpression Argument) : UnaryFunction(Argument)
{
    /// <inheritdoc/>
    public override bool IsAggregation => false;

    /// <inheritdoc/>
    public override SqlFragment Operation() => new SqlFragment("~");

    /// <inheritdoc/>
    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var rewrittenArg = Argument;
        if (Argument is not null)
        {
            rewrittenArg = (IExpression)Argument.HandleNode(vf);
            changed |= !ReferenceEquals(rewrittenArg, Argument);
        }

        // A new node is built only if the argument came back as a different object, so an
        // untouched subtree keeps its identity.
        return vf(changed ? new BitwiseNot(rewrittenArg) : this);
    }
}
