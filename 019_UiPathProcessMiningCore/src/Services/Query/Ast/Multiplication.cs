/*
 * Represents a * b as a record that hands "*" to BinaryInfixOperator for SQL rendering. Rewrites
 * go through HandleNode, which treats the left and right operands the same way as the other binary
 * arithmetic nodes do.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Ast;

/// <summary>
/// Multiplication operator expression node.
///
/// E.g. a * b
/// </summary>
public record Multiplication(IExpression Lhs, IExpression Rhs) : BinaryInfixOperator(Lhs, Rhs)
{
    public override SqlFragment Operation() => new("*");

    public override INode HandleNode(Func<INode, INode> handler)
    {
        var changed = false;
        var lhs = Lhs;
        if (Lhs != null)
        {
            lhs = (IExpression)Lhs.HandleNode(handler);
            changed = changed || !ReferenceEquals(lhs, Lhs);
        }
        var rhs = Rhs;
        if (Rhs != null)
        {
            rhs = (IExpression)Rhs.HandleNode(handler);
            changed = changed || !ReferenceEquals(rhs, Rhs);
        }
        // A replaced operand on either side produces a new Multiplication, and the other side
        // keeps its original reference. With no replacement, the handler receives this exact node,
        // which preserves reference equality.
        return handler(changed ? new Multiplication(lhs, rhs) : this);
    }
}
