/*
 * Builds the select clause for a details request: a filtered base subquery, shaped by the
 * request's process-graph and conformance flags, is wrapped into a result query with the limit,
 * pagination and requested columns, and each column is made available before the clause is
 * emitted.
 */
using System.Collections.Generic;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Services.Query;
using UiPath.ProcessMining.Core.Utils;

namespace UiPath.ProcessMining.Core.Services.Query.Construction;

public class DetailsDataQueryBuilder : IDataQueryBuilder
{
    public SelectClause Build(AppModel appModel, int? limit, IList<QueryService.PaginationInfo> paginationInfo, DataRequestBase request)
    {
        // The cast throws if the request is not a DetailsDataRequest, so only details requests may
        // be routed here.
        DetailsDataRequest detailsRequest = (DetailsDataRequest)request;
        
        ISubQuery baseQuery = DataQueryBuilderUtils.GenerateBaseSubQueryWithFilters(
            appModel,
            request,
            request.IsProcessGraph,
            request.IsConformance
        );

        ISubQuery query = DataQueryBuilderUtils.BuildResultQuery(baseQuery, request, limit, paginationInfo, detailsRequest.Columns);

        foreach (IField field in detailsRequest.Columns)
        {
            query.MakeAvailable(field);
        }

        return query.BuildSelectClause();
    }
}
