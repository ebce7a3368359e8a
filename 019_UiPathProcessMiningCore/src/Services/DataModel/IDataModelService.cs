/*
 * Declares data model operations for an app: validating a model against database columns, creating
 * a new model for a stage type, applying and saving the current model, detecting changes, and
 * querying dbt database columns for given tables.
 */
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;

namespace UiPath.ProcessMining.Core.Services.DataModel;

public interface IDataModelService
{
    Task<DataModelCheckResponseDto> ValidateDataModelAndLogErrors(AppId id, DataModelDto model, DatabaseColumnsDto databaseColumns, bool isForImport, CancellationToken cancellationToken);
    Task<DataModelDto> CreateNewDataModel(AppId id, StageType stageType, CancellationToken cancellationToken);
    /// <summary>
    /// Applying and change detection return nullable results, so callers must handle null.
    /// </summary>
    Task<DataModelApplyDto?> ApplyAndSaveCurrentDataModel(AppId id, PrincipalId user, CancellationToken cancellationToken);
    Task<DataModelChangedDto?> DataModelChanged(AppId id, CancellationToken cancellationToken);
    Task<DatabaseColumnsDto?> QueryDbtDatabaseColumns(IReadOnlyCollection<string> tables, string? outputSchema, CancellationToken cancellationToken);
}
