/*
 * Builds a SELECT AST from an app model and a data request, with an optional row limit and
 * pagination info.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.Query.Services.Query;

namespace UiPath.ProcessMining.Core.Services.Query.Construction;

public interface IDataQueryBuilder
{
    public Ast.SelectClause Build(AppModel appModel, int? limit,
        IList<QueryService.PaginationInfo> paginationInfo, DataRequestBase request);
}
