namespace UiPath.ProcessMining.Core.Services.Query.Ast;

using System;

/// <summary>
/// Represents a SQL JSON_EXTRACT_PATH_TEXT function that extracts a text value from a JSON object
/// using the specified path and returns it as a text string.
/// </summary>
/// <param name="JsonExpression">The expression containing JSON data from which to extract the value.</param>
/// <param name="Path">The JSON path specification used to locate the desired value within the JSON object.</param>
public record JsonExtractPathText(
    IExpression JsonExpression,
    string Path) : Node, IFunction, IGroupByExpression
{
    /// <summary>
    /// Gets a value that indicates whether this function is an aggregation function.
    /// </summary>
    public bool IsAggregation => false;

    /// <summary>
    /// Converts this node to its SQL representation.
    /// </summary>
    /// <returns>A SQL fragment representing the JSON_EXTRACT_PATH_TEXT function.</returns>
    public sealed override SqlFragment ToSql() => $"JSON_EXTRACT_PATH_TEXT({JsonExpression}, {new ConstantText(Path)})";

    /// <summary>
    /// Recursively handles nodes in the AST tree by applying the provided transform function.
    /// </summary>
    /// <param name="vf">The transform function to apply to each node.</param>
    /// <returns>A new node with the transformed child nodes.</returns>
    public override INode HandleNode(Func<INode, INode> vf)
    {
        var anyNewNodes = false;

        var newJsonExpression = JsonExpression;
        if (JsonExpression != null)
        {
            newJsonExpression = (IExpression)JsonExpression.HandleNode(vf);
            // The comparison is by reference, so a new but equal expression still rebuilds the
            // node.
            anyNewNodes = anyNewNodes || newJsonExpression != JsonExpression;
        }

        // Path is a plain string, not a node, so vf never sees it and a rewrite cannot change it.
        // It becomes a ConstantText only inside ToSql.
        var newPath = Path;

        return vf(
            anyNewNodes
                ? new JsonExtractPathText(newJsonExpression, newPath)
                : this);
    }
}
