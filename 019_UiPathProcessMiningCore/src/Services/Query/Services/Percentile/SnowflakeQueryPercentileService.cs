/*
 * Supplies the Snowflake form of the percentile subquery: one approximate-percentile aggregate per
 * requested value over the field. Each aggregate is named with the caller's alias, so the base
 * class can read it back from the single result row.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Construction;
using UiPath.ProcessMining.Core.Services.Query.Execution;

namespace UiPath.ProcessMining.Core.Services.Query.Services.Percentile;

public class SnowflakeQueryPercentileService(IQueryExecutor queryExecutor)
    : QueryPercentileServiceBase(queryExecutor)
{
    protected override ISubQuery GeneratePercentileSubQuery(
        ISubQuery input,
        IField field,
        IList<(double percentile, string alias)> requestedPercentiles)
    {
        var percentileExpressions = new List<ColumnExpression>();
        // Made available once, so every aggregate refers to the same column of the input.
        var makeAvailableField = input.MakeAvailable(field);

        foreach (var (percentile, alias) in requestedPercentiles)
        {
            // The percentile, for example 0.5, is bound as a float parameter and not written into
            // the SQL text.
            var percentileApproxAvg = new PercentileApprox(
                new ParameterValue(
                    percentile,
                    new DataTypeFloat()),
                makeAvailableField);

            percentileExpressions.Add(
                new ColumnExpression(
                    percentileApproxAvg,
                    new ColumnAlias(alias)));
        }

        // Has no grouping, so the aggregates collapse the limited input into one row.
        return new SubQuery(
            alias: "percentile",
            input: input,
            query: new SelectClause(
                columns: percentileExpressions));
    }
}
