/*
 * Represents a + b as an immutable record that supplies "+" to the BinaryInfixOperator base for
 * SQL output. HandleNode walks both operands before the node itself, and builds a new node only
 * when an operand changes.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Ast;

/// <summary>
/// Addition operator expression node.
///
/// E.g. a + b
/// </summary>
public record Addition(IExpression Lhs, IExpression Rhs) : BinaryInfixOperator(Lhs, Rhs)
{
    public override SqlFragment Operation() => new("+");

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
        // The handler sees this node only after both children have been handled, so traversal is
        // post-order. An unchanged tree comes back as the same reference, and null operands stay
        // null.
        return handler(changed ? new Addition(lhs, rhs) : this);
    }
}
