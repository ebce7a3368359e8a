/*
 * Represents a modulo expression that renders itself as a MOD function call instead of an infix
 * operator, with the left operand as dividend and the right as divisor. HandleNode rewrites both
 * operands in order before applying the visitor.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Ast;

/// <summary>
/// Modulo function.
/// </summary>
/// <param name="Lhs">The left hand side expression.</param>
/// <param name="Rhs">The right hand side expression.</param>
public record class Modulo(IExpression Lhs, IExpression Rhs) : Node, IExpression
{
    /// <inheritdoc/>
    public sealed override SqlFragment ToSql()
        => new SqlFragment($"MOD({Lhs}, {Rhs})");

    /// <inheritdoc/>
    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var rewrittenLhs = Lhs;
        // A null operand is left as null and is not visited.
        if (Lhs is not null)
        {
            rewrittenLhs = (IExpression)Lhs.HandleNode(vf);
            changed |= !ReferenceEquals(rewrittenLhs, Lhs);
        }

        var rewrittenRhs = Rhs;
        if (Rhs is not null)
        {
            rewrittenRhs = (IExpression)Rhs.HandleNode(vf);
            changed |= !ReferenceEquals(rewrittenRhs, Rhs);
        }

        // Changing either operand produces a new Modulo with the same operand order; otherwise the
        // existing node goes to vf.
        return vf(changed ? new Modulo(rewrittenLhs, rewrittenRhs) : this);
    }
}
