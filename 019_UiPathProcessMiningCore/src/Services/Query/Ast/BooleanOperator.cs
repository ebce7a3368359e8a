/*
 * Builds the SQL comparison and negation nodes of the query syntax tree and rewrites them. Every
 * binary comparison shares one ToSql template from ExpressionBooleanOperator and supplies only its
 * operator token. Not renders its operand inside NOT(...). Each HandleNode rewrites bottom-up: it
 * visits the children first, copies the node only if a child came back as a different object, and
 * then runs the visitor on that node.
 */
using System;

namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public abstract record ExpressionBooleanOperator(
    IExpression Lhs,
    IExpression Rhs
) : Node, IBooleanExpression
{
    /// <summary>
    /// Token placed between the two operands; each concrete comparison returns a constant such as
    /// "&lt;" or "&lt;&gt;".
    /// </summary>
    protected abstract SqlFragment Operator { get; }

    /// <summary>
    /// Sealed, so every comparison renders as left, space, token, space, right with no added
    /// parentheses; for Lhs a and Rhs b, BooleanOperatorLess gives "a &lt; b".
    /// </summary>
    public sealed override SqlFragment ToSql() => $"{Lhs} {Operator} {Rhs}";
}

public record Not(IBooleanExpression Operand) : Node, IBooleanExpression
{
    /// <summary>
    /// The parentheses keep the operand grouped under NOT however the operand itself renders.
    /// </summary>
    public sealed override SqlFragment ToSql() => $"NOT({Operand})";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var operand = Operand;
        // A null operand is skipped and kept as it is instead of being visited.
        if (Operand is {} operandNode)
        {
            // The cast throws if the visitor replaces the operand with a node that is not a
            // boolean expression.
            operand = (IBooleanExpression)operandNode.HandleNode(vf);
            // Both sides are typed as an interface, so != compares references, and a rewritten but
            // equal operand still counts as a change.
            changed = changed || operand != Operand;
        }
        // vf runs after the children, so it sees the already rewritten operand; when nothing
        // changed it gets this same instance.
        return vf(changed ? new Not(operand) : this);
    }
}

public record BooleanOperatorLess(IExpression Lhs, IExpression Rhs)
    : ExpressionBooleanOperator(Lhs, Rhs)
{
    protected sealed override SqlFragment Operator => "<";
    
    /// <summary>
    /// Same post-order rewrite as Not, applied to both sides, left before right; a new node is
    /// built if either side came back as a different object.
    /// </summary>
    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var lhs = Lhs;
        if (Lhs is {} lhsNode)
        {
            // Casting back to IExpression throws if the visitor returns a node of another kind.
            lhs = (IExpression)lhsNode.HandleNode(vf);
            changed = changed || lhs != Lhs;
        }
        var rhs = Rhs;
        if (Rhs is {} rhsNode)
        {
            rhs = (IExpression)rhsNode.HandleNode(vf);
            changed = changed || rhs != Rhs;
        }
        // Rebuilding through the concrete constructor keeps the operator type; if only Rhs
        // changed, the result is a new BooleanOperatorLess holding the original Lhs.
        return vf(changed ? new BooleanOperatorLess(lhs, rhs) : this);
    }
}

public record BooleanOperatorLessEqual(IExpression Lhs, IExpression Rhs)
    : ExpressionBooleanOperator(Lhs, Rhs)
{
    protected sealed override SqlFragment Operator => "<=";
    
    /// <summary>
    /// Same rewrite as BooleanOperatorLess, rebuilding a BooleanOperatorLessEqual.
    /// </summary>
    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var lhs = Lhs;
        if (Lhs is {} lhsNode)
        {
            lhs = (IExpression)lhsNode.HandleNode(vf);
            changed = changed || lhs != Lhs;
        }
        var rhs = Rhs;
        if (Rhs is {} rhsNode)
        {
            rhs = (IExpression)rhsNode.HandleNode(vf);
            changed = changed || rhs != Rhs;
        }
        return vf(changed ? new BooleanOperatorLessEqual(lhs, rhs) : this);
    }
}

public record BooleanOperatorEqual(IExpression Lhs, IExpression Rhs)
    : ExpressionBooleanOperator(Lhs, Rhs)
{
    protected sealed override SqlFragment Operator => "=";
    
    /// <summary>
    /// Same rewrite as BooleanOperatorLess, rebuilding a BooleanOperatorEqual.
    /// </summary>
    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var lhs = Lhs;
        if (Lhs is {} lhsNode)
        {
            lhs = (IExpression)lhsNode.HandleNode(vf);
            changed = changed || lhs != Lhs;
        }
        var rhs = Rhs;
        if (Rhs is {} rhsNode)
        {
            rhs = (IExpression)rhsNode.HandleNode(vf);
            changed = changed || rhs != Rhs;
        }
        return vf(changed ? new BooleanOperatorEqual(lhs, rhs) : this);
    }
}

public record BooleanOperatorUnequal(IExpression Lhs, IExpression Rhs)
    : ExpressionBooleanOperator(Lhs, Rhs)
{
    protected sealed override SqlFragment Operator => "<>";
    
    /// <summary>
    /// Same rewrite as BooleanOperatorLess, rebuilding a BooleanOperatorUnequal.
    /// </summary>
    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var lhs = Lhs;
        if (Lhs is {} lhsNode)
        {
            lhs = (IExpression)lhsNode.HandleNode(vf);
            changed = changed || lhs != Lhs;
        }
        var rhs = Rhs;
        if (Rhs is {} rhsNode)
        {
            rhs = (IExpression)rhsNode.HandleNode(vf);
            changed = changed || rhs != Rhs;
        }
        return vf(changed ? new BooleanOperatorUnequal(lhs, rhs) : this);
    }
}

public record BooleanOperatorGreaterEqual(IExpression Lhs, IExpression Rhs)
    : ExpressionBooleanOperator(Lhs, Rhs)
{
    protected sealed override SqlFragment Operator => ">=";
    
    /// <summary>
    /// Same rewrite as BooleanOperatorLess, rebuilding a BooleanOperatorGreaterEqual.
    /// </summary>
    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var lhs = Lhs;
        if (Lhs is {} lhsNode)
        {
            lhs = (IExpression)lhsNode.HandleNode(vf);
            changed = changed || lhs != Lhs;
        }
        var rhs = Rhs;
        if (Rhs is {} rhsNode)
        {
            rhs = (IExpression)rhsNode.HandleNode(vf);
            changed = changed || rhs != Rhs;
        }
        return vf(changed ? new BooleanOperatorGreaterEqual(lhs, rhs) : this);
    }
}
