/*
 * Represents NULLIF, which in SQL yields null when both arguments are equal and otherwise the
 * first, so argument order matters. ToSql interpolates each argument's string form, and HandleNode
 * rewrites the arguments first and then the node itself.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Ast;

/// <summary>
/// NullIf function.
/// </summary>
/// <param name="ArgumentOne">The first argument.</param>
/// <param name="ArgumentTwo">The second argument.</param>
public record class NullIf(IExpression ArgumentOne, IExpression ArgumentTwo) : Node, IExpression
{
    /// <inheritdoc/>
    public sealed override SqlFragment ToSql()
        => new SqlFragment($"NULLIF({ArgumentOne}, {ArgumentTwo})");

    /// <inheritdoc/>
    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var rewrittenArgOne = ArgumentOne;
        if (ArgumentOne is not null)
        {
            rewrittenArgOne = (IExpression)ArgumentOne.HandleNode(vf);
            changed |= !ReferenceEquals(rewrittenArgOne, ArgumentOne);
        }

        var rewrittenArgTwo = ArgumentTwo;
        if (ArgumentTwo is not null)
        {
            rewrittenArgTwo = (IExpression)ArgumentTwo.HandleNode(vf);
            changed |= !ReferenceEquals(rewrittenArgTwo, ArgumentTwo);
        }

        // The rebuilt node keeps the first and second arguments in their places, so the NULLIF
        // meaning is preserved.
        return vf(changed ? new NullIf(rewrittenArgOne, rewrittenArgTwo) : this);
    }
}
