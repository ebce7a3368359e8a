namespace UiPath.ProcessMining.Core.Services.Query.Ast;

using System;

/// <summary>
/// Represents a SQL string function that returns the position of a substring within a string.
/// </summary>
/// <param name="LookFor">The substring to search for within the target string.</param>
/// <param name="InString">The string to search within.</param>
/// <param name="Start">The starting position for the search. If not specified, search starts from position 1.</param>
public record CharIndex(
    IExpression LookFor,
    IExpression InString,
    IExpression? Start = null) : Node, IFunction, IGroupByExpression
{
    /// <summary>
    /// Indicates whether this function is an aggregation function.
    /// </summary>
    /// <value>Always returns false as substring position search is not an aggregation.</value>
    public bool IsAggregation => false;

    /// <summary>
    /// Converts this node to its SQL representation.
    /// </summary>
    /// <returns>A SQL fragment representing the CHARINDEX function.</returns>
    public sealed override SqlFragment ToSql() => $"CHARINDEX({LookFor}, {InString}, {Start ?? new ConstantInteger(1)})";

    /// <summary>
    /// Recursively handles nodes in the AST tree by applying the provided transform function.
    /// </summary>
    /// <param name="vf">The transform function to apply to each node.</param>
    /// <returns>A new node with the transformed child nodes.</returns>
    public override INode HandleNode(Func<INode, INode> vf)
    {
        var anyNewNodes = false;

        var newLookFor = LookFor;
        // Children are visited in the order LookFor, InString, Start.
        if (LookFor != null)
        {
            newLookFor = (IExpression)LookFor.HandleNode(vf);
            anyNewNodes = anyNewNodes || newLookFor != LookFor;
        }

        var newInString = InString;
        if (InString != null)
        {
            newInString = (IExpression)InString.HandleNode(vf);
            anyNewNodes = anyNewNodes || newInString != InString;
        }

        // A null Start stays null after rewriting, so ToSql keeps supplying the literal 1. That
        // default literal is created only during rendering and never reaches vf.
        var newStart = Start;
        if (Start != null)
        {
            newStart = (IExpression)Start.HandleNode(vf);
            anyNewNodes = anyNewNodes || newStart != Start;
        }

        // vf is applied to this node after its children.
        return vf(
            anyNewNodes
                ? new CharIndex(newLookFor, newInString, newStart)
                : this);
    }
}
