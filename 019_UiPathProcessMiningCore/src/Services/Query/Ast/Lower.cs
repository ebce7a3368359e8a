/*
 * Represents the non-aggregating LOWER function, whose SQL text comes from the UnaryFunction base;
 * HandleNode rewrites the argument before the visitor sees this node.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Ast;

/// <summary>
/// Lower function.
/// </summary>
/// <param name="Argument">The argument </param>
public record class Lower(IExpression Argument) : UnaryFunction(Argument)
{
    /// <inheritdoc/>
    public override bool IsAggregation => false;

    /// <inheritdoc/>
    public override SqlFragment Operation() => new SqlFragment("LOWER");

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

        // Reference comparison decides the rebuild, so vf receives the original instance when its
        // argument is unchanged.
        return vf(changed ? new Lower(rewrittenArg) : this);
    }
}
