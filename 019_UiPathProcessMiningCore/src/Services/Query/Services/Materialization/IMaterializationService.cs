/*
 * Runs a materialization for an application and data model, given a step order service, a field id
 * generator and a dbt schema name. It returns the resulting materialization details.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

namespace UiPath.ProcessMining.Core.Services.Query.Services.Materialization;

public interface IMaterializationService
{
    public Task<MaterializationDetailsDto> Execute(
        IStepOrderService stepOrderService,
        AppModelDto application, DataModelDto dataModel,
        IFieldIdGenerator fieldIdGenerator,
        string dbtSchemaName,
        CancellationToken cancellationToken);
}
