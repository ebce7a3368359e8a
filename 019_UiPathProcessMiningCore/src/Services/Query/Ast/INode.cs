/*
 * Base AST node: it renders itself to SQL and is rewritten through a node-mapping function.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public interface INode
{
    SqlFragment ToSql();
    INode HandleNode(Func<INode, INode> vf);
}
