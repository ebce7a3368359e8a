/*
 * Builds a subquery table source, or returns null when none is produced.
 */
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Services.Query.Construction;

public interface ISubQueryBuilder
{
    ITableSource? Build();
}
