/*
 * Read-only bundle of the inputs passed to each materialization step: mode, app model, user data
 * model, current details, field id generator and dbt schema name.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Common;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

public interface IMaterializationContext
{
    MaterializeMode MaterializeMode { get; }
    AppModelDto AppModelDto { get; }
    DataModelDto UserDataModel { get; }
    MaterializationDetailsDto QmDetailsDto { get; }
    IFieldIdGenerator FieldIdGenerator { get; }
    string DbtSchemaName { get; }
}
