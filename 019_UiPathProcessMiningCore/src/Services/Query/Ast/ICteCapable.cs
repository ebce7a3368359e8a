/*
 * Query AST node that carries a With clause for common table expressions.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public interface ICteCapable : INode
{
    With With { get; }
}
