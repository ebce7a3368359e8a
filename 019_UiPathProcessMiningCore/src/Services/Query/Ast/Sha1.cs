namespace UiPath.ProcessMining.Core.Services.Query.Ast;

using System;

/// <summary>
/// Represents the SQL SHA1 function that computes a SHA-1 hash from input text and returns it as a hexadecimal string.
/// </summary>
/// <param name="Message">The expression whose SHA-1 hash will be calculated.</param>
public record Sha1(IExpression? Message) : Node, IFunction, IGroupByExpression
{
    /// <summary>
    /// Determines whether this function is an aggregation function.
    /// </summary>
    /// <returns>Always returns false as SHA1 is not an aggregation function.</returns>
    public bool IsAggregation => false;

    /// <summary>
    /// Converts this node to its SQL representation.
    /// </summary>
    /// <returns>A SQL fragment representing the SHA1 function.</returns>
    public sealed override SqlFragment ToSql() => $"SHA1({Message})";

    /// <summary>
    /// Recursively handles nodes in the AST tree by applying the provided transform function.
    /// </summary>
    /// <param name="vf">The transform function to apply to each node.</param>
    /// <returns>A new node with the transformed child nodes.</returns>
    public override INode HandleNode(Func<INode, INode> vf)
    {
        var anyNewNodes = false;

        var newMessage = Message;
        // A null Message stays null and is never passed to vf.
        if (Message != null)
        {
            newMessage = (IExpression)Message.HandleNode(vf);
            // != on an IExpression compares references. An equal but new child therefore still
            // counts as a change and produces a new Sha1.
            anyNewNodes = anyNewNodes || newMessage != Message;
        }

        // vf is applied to this node after its child.
        return vf(
            anyNewNodes
                ? new Sha1(newMessage)
                : this);
    }
}
