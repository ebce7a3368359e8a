/*
 * Keeps the per-request warehouse context: a data set id and schema set together through
 * SetDataSetId, which returns the same instance for chaining. Subclasses supply the default schema
 * and the executing warehouse. The Snowflake subclass looks up the tenant whenever TenantId is
 * assigned and caches that tenant's warehouse.
 */
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Repositories.Tenants;

namespace UiPath.ProcessMining.Core.Services.Warehouse;

public abstract class WarehouseExecutionServiceBase : IWarehouseExecutionService
{
    public abstract Task<string> GetExecutingWarehouse(CancellationToken cancellationToken);

    /// <summary>
    /// Null until SetDataSetId is called.
    /// </summary>
    public string DataSetId { get; private set; } = null!;
    public string SchemaName { get; private set; } = null!;

    protected WarehouseExecutionServiceBase(string databaseNameTemplate)
    {
        DatabaseNameTemplate = databaseNameTemplate;
    }

    public virtual TenantId TenantId { get; set; }

    public string DatabaseNameTemplate { get; }

    protected abstract string DefaultSchemaName { get; }

    public IWarehouseExecutionService SetDataSetId(string dataSetId, string schemaName)
    {
        DataSetId = dataSetId;
        // DataSetId is assigned first because subclass defaults, such as the SQL and Snowflake
        // ones, read it.
        SchemaName = schemaName ?? DefaultSchemaName;
        return this;
    }
}

public class SnowflakeWarehouseExecutionService : WarehouseExecutionServiceBase
{
    private readonly ITenantRepository _tenantRepository;
    private string? _warehouse;
    private TenantId _tenantId;

    public SnowflakeWarehouseExecutionService(ITenantRepository tenantRepository, string databaseNameTemplate) : base(databaseNameTemplate)
    {
        _tenantRepository = tenantRepository;
    }

    public override TenantId TenantId
    {
        get => _tenantId;
        set
        {
            _tenantId = value;
            // Each assignment runs a synchronous repository lookup; an unknown tenant leaves the
            // cached warehouse null.
            Tenant? tenantById = _tenantRepository.FindById(TenantId);
            _warehouse = tenantById?.SwWarehouse;
        }
    }

    protected override string DefaultSchemaName => DataSetId;

    public override Task<string?> GetExecutingWarehouse(CancellationToken cancellationToken)
    {
        // Returns the value cached by the last TenantId assignment, or null if none was made.
        return Task.FromResult(_warehouse);
    }
}
