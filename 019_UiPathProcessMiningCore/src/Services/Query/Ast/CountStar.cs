namespace UiPath.ProcessMining.Core.Services.Query.Ast;

/// <summary>
/// Count(*) function
///
/// E.g. COUNT(*)
/// </summary>
public record CountStar : Node, IFunction
{
    /// <summary>
    /// Counts rows, including NULLs, unlike Count(column), which skips NULL values.
    /// </summary>
    public bool IsAggregation => true;

    /// <summary>
    /// Returns the <c>COUNT(*)</c>
    /// </summary>
    /// <returns>A <see cref="SqlFragment" /> containing the function expression.</returns>
    public sealed override SqlFragment ToSql()
        => new("COUNT(*)");

    /// <summary>
    /// There are no children, so nothing is rebuilt and the handler only sees this node.
    /// </summary>
    public override INode HandleNode(Func<INode, INode> handler)
        => handler(this);
}
