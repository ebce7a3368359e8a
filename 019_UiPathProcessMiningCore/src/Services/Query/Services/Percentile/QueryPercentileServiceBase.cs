using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Construction;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Apps.Optimizations;
using UiPath.ProcessMining.Core.Constants;

namespace UiPath.ProcessMining.Core.Services.Query.Services.Percentile;

/// <summary>
/// Turns a request for percentiles of one field into a single warehouse query; subclasses supply
/// the database-specific percentile expression.
/// </summary>
public abstract class QueryPercentileServiceBase(IQueryExecutor queryExecutor) : IQueryPercentileService
{
    /// <summary>
    /// Must return one row with one column per alias in requestedPercentiles, because the caller
    /// reads each value back by that alias.
    /// </summary>
    protected abstract ISubQuery GeneratePercentileSubQuery(
        ISubQuery input,
        IField field,
        IList<(double percentile, string alias)> requestedPercentiles);

    /// <summary>
    /// Calculates percentile values for the specified numeric or duration field using only the filters in the request.
    /// </summary>
    /// <param name="app">The application model containing field definitions and metadata.</param>
    /// <param name="request">Query options including the field to measure, filter criteria, and percentile values.</param>
    /// <param name="cancellationToken">Cancellation token for cooperative cancellation.</param>
    /// <returns>The calculated percentile values for the requested field.</returns>
    /// <exception cref="BadRequestException">Thrown when the field is not numeric or percentile values are invalid.</exception>
    public async Task<QueryPercentileResponse> GetPercentileAsync(
        AppModel app,
        QueryPercentileRequest request,
        CancellationToken cancellationToken)
    {
        // An empty request never reaches the warehouse and gets a response with no values set.
        if (!request.Values.Any())
        {
            return new QueryPercentileResponse();
        }

        // One null per requested percentile keeps the result aligned with the request, e.g. three
        // requested values give three nulls.
        if (!request.Field.Exists)
        {
            // Field doesn't exist so return null for all requested percentile values
            return new QueryPercentileResponse
                      {
                           Values = request.Values
                                           .Select(_ => (double?)null)
                      };
        }

        // Only these kinds can take a percentile; any other kind is rejected before a query is
        // built.
        var supportedFieldKinds = new[]
                                  {
                                      DataKind.Currency,
                                      DataKind.Duration,
                                      DataKind.Numeric,
                                      DataKind.Percentage,
                                  };
        if (!supportedFieldKinds.Contains(request.Field.DataKind))
        {
            throw new BadRequestException(
                ErrorMessageKeys.UnsupportedPercentileFieldKind,
                new Dictionary<string, string>
                {
                    ["kind"] = request.Field.DataKind.ToString(),
                    ["field"] = request.Field.Display,
                });
        }

        var tables = new HashSet<Table> { request.Field.Table };

        // Apply the time period restrictions, and filter by related conditions
        var filters = DataQueryBuilderUtils.GenerateBaseSubQueryWithFilters(
            app,
            request,
            isProcessGraph: false,
            isConformance: false);

        // Build percentile expressions
        var requestedPercentiles = request.Values
                                          .Select((value, i) => (percentile: value, alias: $"percentile_{i}"))
                                          .ToList();

        // Each percentile must lie in [0, 1), so 0.5 is accepted while 1.0 or -0.1 fails the whole
        // request.
        if (!requestedPercentiles.All(e => e.percentile is >= 0 and < 1))
        {
            throw new BadRequestException(ErrorMessageKeys.PercentileMissingIncorrect);
        }

        // Limit the maximum rows we'll consider - to avoid timeouts (we could make this a caller option)
        const int maxRows = 100_000;
        // Caps input at 100,000 rows, sorted descending by the field table's primary key, or by
        // its first foreign key if it has none.
        var limitSubquery = new SubQuery(
            "limit",
            filters,
            new SelectClause(
                distinct: null,
                columns: null,
                from: null,
                where: null,
                groupBy: null,
                with: null,
                orderBy: new OrderBy(
                    [
                        // This order by must come after the field is made available, so that any newly join tables aren't added after this order by node
                        // (causing the 100_000 limit to actually be applied to an arbitrary set of rows).
                        new SortColumn(
                            filters.MakeAvailable((IField?)request.Field.Table.PrimaryKey ?? request.Field.Table.ForeignKeys.First()), 
                            SortOrder.Descending)
                    ]),
                limit: new Limit(new ConstantInteger(maxRows))));

        // The percentiles are computed over the limited rows, so with more rows than the cap the
        // result covers only the top 100,000 by that key.
        var percentileQuery = GeneratePercentileSubQuery(
            limitSubquery,
            request.Field,
            requestedPercentiles);
        
        var resultData = await queryExecutor.QueryWarehouseAsync<object>(
            percentileQuery.BuildSelectClause(),
            cancellationToken);

        // No row yields null for every percentile; more than one row throws from SingleOrDefault.
        var row = (IDictionary<string, object>)resultData.SingleOrDefault();

        // The cast throws if a column holds something other than a double or null.
        var percentileResults = requestedPercentiles
                                .Select(pair => (double?)row?[pair.alias]);

        return new QueryPercentileResponse
        {
            Values = percentileResults,
        };
    }
}
