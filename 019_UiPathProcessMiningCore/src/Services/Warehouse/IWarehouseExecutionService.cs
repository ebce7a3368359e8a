using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Services.Warehouse;

public interface IWarehouseExecutionService
{
    public TenantId TenantId { get; set; }

    // appId
    public string DataSetId { get; }

    public string SchemaName { get; }

    public string DatabaseNameTemplate { get; }

    /// <summary>
    /// Both placeholders take the data set id, so a template "db_{AppId}" with id "x1" yields
    /// "db_x1".
    /// </summary>
    public string DatabaseName => DatabaseNameTemplate.Replace("{AppId}", DataSetId, StringComparison.Ordinal).Replace("{DataSetId}", DataSetId, StringComparison.Ordinal);

    /// <summary>
    /// Whether or not there is an application - AppId - available, meaning this is an API call related to a specific application/dataset.
    /// </summary>
    public bool InDataQueryRequest => DataSetId != null;

    /// <summary>
    /// The result may be null, in which case callers fall back to a configured default.
    /// </summary>
    Task<string?> GetExecutingWarehouse(CancellationToken cancellationToken);

    IWarehouseExecutionService SetDataSetId(string dataSetId, string? schemaName);
}
