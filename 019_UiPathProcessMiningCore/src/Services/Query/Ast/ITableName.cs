/*
 * Table name node that can also serve as a table source.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public interface ITableName : ITableSource, INode
{
    string Value { get; }
}
