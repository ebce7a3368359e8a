/*
 * AST node holding a sequence name as a string.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public interface ISequenceName : INode
{
    string Value { get; }
}
