/*
 * Represents bitwise exclusive OR, rendered with the caret symbol through BinaryInfixOperator.
 * HandleNode rewrites the left operand, then the right, before the visitor sees the node itself.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Ast;

/// <summary>
/// <para>BitwiseXor function.</para>
/// E.g. 13 ^ 7 = 10.
/// </summary>
/// <param name="Lhs">The left hand side expression.</param>
/// <param name="Rhs">The right hand side expression.</param>
public record class BitwiseXor(IExpression Lhs, IExpression Rhs) : BinaryInfixOperator(Lhs, Rhs)
{
    /// <inheritdoc/>
    public override SqlFragment Operation() => new SqlFragment("^");

    /// <inheritdoc/>
    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var rewrittenLhs = Lhs;
        // Skipping null keeps a missing operand as null instead of calling into it.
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

        // In binary, 1101 ^ 0111 keeps only the bits set in exactly one operand, giving 1010; the
        // node is recreated only if an operand object was replaced.
        return vf(changed ? new BitwiseXor(rewrittenLhs, rewrittenRhs) : this);
    }
}
