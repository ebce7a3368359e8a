/*
 * Heatmap execution strategies, and one metric, Count.
 */
namespace UiPath.ProcessMining.Core.Model.Queries;

public enum HeatmapExecutionStrategy
{
    Snowflake,
    SQLServerExact,
    SQLServerApproximate
}

public enum HeatmapMetrics
{
    Count
}
