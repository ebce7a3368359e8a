/*
 * SQL Server flavour of the warehouse execution service. It takes its database-name template from
 * the configured initial catalog and builds the default schema from the data set id. It reports
 * one constant executing warehouse for every tenant and data set.
 */
using Microsoft.Extensions.Options;

using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Entities.Statics;
using UiPath.ProcessMining.Database.SqlServer;

namespace UiPath.ProcessMining.Core.Services.Warehouse;

public class SqlWarehouseExecutionService : WarehouseExecutionServiceBase
{
    /// <summary>
    /// Fixed value returned as the executing warehouse; it does not depend on TenantId or
    /// DataSetId.
    /// </summary>
    private readonly string _dataSetId = Guid.Empty.ToString();

    public SqlWarehouseExecutionService(IOptionsSnapshot<SqlServerOptions> configuration) :
        this(configuration.Get(Core.Entities.Statics.Options.DataWarehouseOptionsName).InitialCatalog)
    {
    }

    protected SqlWarehouseExecutionService(string dabaseNameTemplate) : base(dabaseNameTemplate)
    {
    }

    public override TenantId TenantId { get; set; }

    /// <summary>
    /// Read only when SetDataSetId gets a null schema; for example, data set id "a-b" gives
    /// "schema_a_b".
    /// </summary>
    protected override string DefaultSchemaName => "schema_" + DataSetId.Replace('-', '_');

    public override Task<string> GetExecutingWarehouse(CancellationToken cancellationToken)
    {
        return Task.FromResult(_dataSetId);
    }
}
