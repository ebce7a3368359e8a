using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Model.Queries;

public static class DatabaseTypeValidation
{
    /// <summary>
    /// Whether a column of the given database type can back a field of the given kind: measures
    /// need numbers, timestamps need dates, booleans need booleans; other kinds take any known
    /// type. Columns of legacy ingestions are not typed and always pass.
    /// </summary>
    public static bool IsValidDatabaseTypeForFieldKind(ColumnDataType databaseType, DataKind kind) =>
        databaseType switch
        {
            ColumnDataType.LegacyIngestion => true,
            ColumnDataType.Unknown => false,
            _ => kind switch
            {
                DataKind.Numeric or DataKind.Duration or DataKind.Currency or DataKind.Percentage
                    => databaseType is ColumnDataType.Number or ColumnDataType.Float,
                DataKind.Timestamp or DataKind.Date => databaseType is ColumnDataType.Date or ColumnDataType.TimestampNtz,
                DataKind.Boolean => databaseType is ColumnDataType.Boolean,
                _ => true,
            },
        };
}
