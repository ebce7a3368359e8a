/*
 * AST node that exposes a read-only collection of sort columns.
 */
using System.Collections.Generic;

namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public interface IOrderByNode : INode
{
    public IReadOnlyCollection<SortColumn> SortColumns { get; }
}
