namespace UiPath.ProcessMining.Core.Apps.Optimizations;

/// <summary>The JSON "Type" of an optimization hint.</summary>
public enum OptimizationType
{
    ReplaceCountDistinctWithSum,
    MaterializedJoin,
    ReplaceIdWithInternalIdField,
    OptimizeToIntColumn,
    ReplacePrecomputedCalculatedField,
}
