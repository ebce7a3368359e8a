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
    COUNT
}
