/*
 * Maps each data kind to the column type that stores it in the database.
 */
using UiPath.ProcessMining.Core.Model.Queries;

namespace UiPath.ProcessMining.Core.Apps;

public static class DataKindExtensions
{
    /// <summary>
    /// Ids and references are stored as whole numbers, and durations, percentages and currency as
    /// floats; the switch has no fallback arm, so any other DataKind value throws
    /// SwitchExpressionException.
    /// </summary>
    public static ColumnDataType RepresentativeDatabaseType(this DataKind self) => self switch
    {
        DataKind.Ordinal => ColumnDataType.Text,
        DataKind.Nominal => ColumnDataType.Text,
        DataKind.Numeric => ColumnDataType.Number,
        DataKind.Duration => ColumnDataType.Float,
        DataKind.Percentage => ColumnDataType.Float,
        DataKind.Currency => ColumnDataType.Float,
        DataKind.Boolean => ColumnDataType.Boolean,
        DataKind.Timestamp => ColumnDataType.TimestampNtz,
        DataKind.Reference => ColumnDataType.Number,
        DataKind.Id => ColumnDataType.Number
    };
}
