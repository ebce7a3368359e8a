namespace UiPath.ProcessMining.Core.Services.Query.Ast;

/// <summary>
/// Base record of every syntax tree node: it renders to a fragment and rewrites its children
/// bottom-up through HandleNode.
/// </summary>
public abstract record Node : INode
{
    public abstract SqlFragment ToSql();

    public abstract INode HandleNode(Func<INode, INode> vf);

    /// <summary>
    /// Rewrites one child; a null child stays null. Sets changed when the child comes back as
    /// another instance.
    /// </summary>
    protected static T Visit<T>(T child, Func<INode, INode> vf, ref bool changed) where T : INode?
    {
        if (child is null) return child;
        var result = (T)child.HandleNode(vf);
        changed |= !ReferenceEquals(result, child);
        return result;
    }

    /// <summary>
    /// Rewrites each child of a list, keeping the order.
    /// </summary>
    protected static IReadOnlyCollection<T> Visit<T>(IReadOnlyCollection<T> children, Func<INode, INode> vf, ref bool changed) where T : INode
    {
        var result = children.Select(x => (T)x.HandleNode(vf)).ToList();
        changed |= !result.SequenceEqual(children);
        return result;
    }
}
