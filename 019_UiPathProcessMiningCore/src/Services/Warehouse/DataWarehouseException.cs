using UiPath.ProcessMining.Core.ExceptionHandling;

namespace UiPath.ProcessMining.Core.Services.Warehouse;

/// <summary>
/// A statement on the data warehouse that failed; reported under DataWarehouseQueryFailed with the
/// message, the query and where it ran.
/// </summary>
public class DataWarehouseException : CustomException
{
    public DataWarehouseException(string message, string query, string database, string schema)
        : base(ErrorMessageKeys.DataWarehouseQueryFailed, ("message", message), ("query", query), ("database", database), ("schema", schema))
    {
    }
}
