namespace UiPath.ProcessMining.Core.Apps;

/// <summary>
/// What a field's values mean, written to JSON as "kind". Id and Reference mark key columns.
/// </summary>
public enum DataKind
{
    Numeric,
    Timestamp,
    Boolean,
    Duration,
    Nominal,
    Currency,
    Percentage,
    Ordinal,
    Reference,
    Id,
    // Names used by callers written against another version.
    Number = Numeric,
    Date,
    Time,
}
