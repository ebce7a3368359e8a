/*
 * AST node that reports the database type representing its values.
 */
using System.Data;

namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public interface INodeDataType : INode
{
    DbType RepresentativeDatabaseType { get; }
}
