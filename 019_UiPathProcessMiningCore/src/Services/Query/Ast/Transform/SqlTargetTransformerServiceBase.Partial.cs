namespace UiPath.ProcessMining.Core.Services.Query.Ast.Transform;

public abstract partial class SqlTargetTransformerServiceBase
{
    /// <summary>
    /// The node without its With clause.
    /// </summary>
    public static ICteCapable ReplaceWiths(ICteCapable node) => ReplaceWiths(node, null!);
}
