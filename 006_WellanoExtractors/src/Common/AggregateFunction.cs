namespace Wellano.Extractors.Common;

/// <summary>
/// None means no aggregation; the others are applied by name.
/// </summary>
public enum AggregateFunction
{
    None = 0,
    MAX,
    MIN,
    SUM,
    AVG,
    COUNT,

    // Names other callers use; the names above come first, so they are the ones written.
    Max = MAX,
    Min = MIN,
    Sum = SUM,
    Mean = AVG,
    Count = COUNT,
}
