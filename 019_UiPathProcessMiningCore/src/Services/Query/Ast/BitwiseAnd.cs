namespace UiPath.ProcessMining.Core.Services.Query.Ast;

/// <summary>
/// <para>BitwiseAnd function.</para>
/// E.g. 13 &amp; 7 = 5.
/// </summary>
/// <param name="Lhs">The left hand side expression.</param>
/// <param name="Rhs">The right hand side expression.</param>
public record class BitwiseAnd(IExpression Lhs, IExpression Rhs) : BinaryInfixOperator(Lhs, Rhs)
{
    /// <inheritdoc/>
    public override SqlFragment Operation() => new SqlFragment("&");

    /// <inheritdoc/>
    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var rewrittenLhs = Lhs;
        // A null side is kept as null and is never passed to vf.
        if (Lhs is not null)
        {
            // The cast throws if vf replaces an operand with a node that is not an IExpression.
            rewrittenLhs = (IExpression)Lhs.HandleNode(vf);
            changed |= !ReferenceEquals(rewrittenLhs, Lhs);
        }

        var rewrittenRhs = Rhs;
        if (Rhs is not null)
        {
            rewrittenRhs = (IExpression)Rhs.HandleNode(vf);
            changed |= !ReferenceEquals(rewrittenRhs, Rhs);
        }

        return vf(changed ? new BitwiseAnd(rewrittenLhs, rewrittenRhs) : this);
    }
}
