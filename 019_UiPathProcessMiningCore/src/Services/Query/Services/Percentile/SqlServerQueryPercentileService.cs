/*
 * Supplies the SQL Server form of the percentile subquery: one continuous-percentile expression
 * per requested value, each under the caller's alias, plus one random constant column. The
 * subquery is marked DISTINCT, so identical result rows collapse into the single row the base
 * class reads.
 */
using System.Security.Cryptography;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Ast.SqlServer;
using UiPath.ProcessMining.Core.Services.Query.Construction;
using UiPath.ProcessMining.Core.Services.Query.Execution;

namespace UiPath.ProcessMining.Core.Services.Query.Services.Percentile;

public class SqlServerQueryPercentileService(IQueryExecutor queryExecutor) 
    : QueryPercentileServiceBase(queryExecutor)
{
    protected override ISubQuery GeneratePercentileSubQuery(
        ISubQuery input,
        IField field,
        IList<(double percentile, string alias)> requestedPercentiles)
    {
        var percentileExpressions = new List<ColumnExpression>();
        var makeAvailableField = input.MakeAvailable(field);

        foreach (var (percentile, alias) in requestedPercentiles)
        {
            // The percentile value, for example 0.9, is written into the expression as a constant
            // double.
            var percentileApproxAvg = new PercentileCont(
                new ConstantDouble(percentile),
                makeAvailableField);

            percentileExpressions.Add(
                new ColumnExpression(
                    percentileApproxAvg,
                    new ColumnAlias(alias)));
        }

        // This is effectively a no-op but it prevents SQL Server from caching the query plan between iterations
        // because query plan caching doesn't work with temp tables
        percentileExpressions.Add(new ColumnExpression(
            new ConstantInteger(RandomNumberGenerator.GetInt32(int.MaxValue)),
            new ColumnAlias(QueryConstants.ReservedName("prevent_temptable_queryplan_random_value"))));

        // The random constant is the same on every row, so it does not stop DISTINCT from
        // collapsing them; the base class reads only the requested aliases and ignores this
        // column.
        return new SubQuery(
            alias: "percentile",
            input: input,
            query: new SelectClause(
                distinct: new Distinct(),
                columns: percentileExpressions));
    }
}
