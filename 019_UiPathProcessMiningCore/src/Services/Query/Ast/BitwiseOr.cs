/*
 * Represents bitwise OR, rendered with the pipe symbol through BinaryInfixOperator. HandleNode
 * visits the left operand, then the right, then hands the resulting node to the visitor, so
 * rewriting runs children first.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Ast;

/// <summary>
/// <para>BitwiseOr function.</para>
/// E.g. 13 | 7 = 15.
/// </summary>
/// <param name="Lhs">The left hand side expression.</param>
/// <param name="Rhs">The right hand side expression.</param>
public record class BitwiseOr(IExpression Lhs, IExpression Rhs) : BinaryInfixOperator(Lhs, Rhs)
{
    /// <inheritdoc/>
    public override SqlFragment Operation() => new SqlFragment("|");

    /// <inheritdoc/>
    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var rewrittenLhs = Lhs;
        // A null operand is not visited and is carried over as null.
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

        // The node is rebuilt only if either operand changed by reference; otherwise this instance
        // goes to vf, whose result is what the caller gets.
        return vf(changed ? new BitwiseOr(rewrittenLhs, rewrittenRhs) : this);
    }
}
