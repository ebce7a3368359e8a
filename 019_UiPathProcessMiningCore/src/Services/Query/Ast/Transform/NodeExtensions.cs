namespace UiPath.ProcessMining.Core.Services.Query.Ast.Transform;

/// <summary>
/// Rewriting and searching of trees through INode.HandleNode, which visits children before their
/// parent.
/// </summary>
public static class NodeExtensions
{
    public record TypeCollections<T1, T2>(IEnumerable<T1> T1Collection, IEnumerable<T2> T2Collection);

    /// <summary>
    /// Replaces every node of type TNode, bottom-up, in one pass: nodes that the transform returns
    /// are not visited again.
    /// </summary>
    public static T Transform<T, TNode>(this T root, Func<TNode, INode> transform) where T : INode =>
        (T)root.HandleNode(node => node is TNode typed ? transform(typed) : node);

    public static INode Transform<TNode>(this INode root, Func<TNode, INode> transform) =>
        root.Transform<INode, TNode>(transform);

    /// <summary>
    /// Transforms again until the tree no longer changes.
    /// </summary>
    public static T TransformRepeat<T, TNode>(this T root, Func<TNode, INode> transform) where T : INode
    {
        while (true)
        {
            var next = root.Transform(transform);
            if (Equals(next, root)) return next;
            root = next;
        }
    }

    /// <summary>
    /// Every node of type T in the tree, the root included, in visiting order.
    /// </summary>
    public static List<T> Collect<T>(this INode root, Func<T, bool>? predicate = null)
    {
        var found = new List<T>();
        root.HandleNode(node =>
        {
            if (node is T typed && (predicate is null || predicate(typed))) found.Add(typed);
            return node;
        });
        return found;
    }

    public static TypeCollections<T1, T2> Collect<T1, T2>(this INode root) => new(root.Collect<T1>(), root.Collect<T2>());

    public static string DebugString(this INode node) => node.ToSql().Sql;
}
