/*
 * Rewrites an AST root and returns the same node type it received.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Ast.Transform;

public interface ISqlTargetTransformerService
{
    T Transform<T>(T root) where T : INode;
}
