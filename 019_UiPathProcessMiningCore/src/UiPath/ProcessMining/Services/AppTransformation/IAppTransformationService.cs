/*
 * Declares the operations behind an app's transformation project: the dbt files and folders stored
 * per app, input tables loaded per stage, the data model, data mappings and automation data
 * configuration, builds with their status and logs, and the app's edit mode. Most file and
 * configuration writes take an eTag as a long, and several return a new one. A caller therefore
 * reads a value with its eTag and passes that eTag back when writing.
 */
using UiPath.ProcessMining.Core.Activities.Records;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Common.Dto;
using UiPath.ProcessMining.Core.Dto;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model.DataPipeline;
using UiPath.ProcessMining.Core.Model.DataPipeline.DynamicDags;
using UiPath.ProcessMining.Core.Model.IntegratedExtractors;
using UiPath.ProcessMining.Core.Model.Transformation;
using UiPath.ProcessMining.Core.Services.DataMapping;
using UiPath.ProcessMining.Core.Services.DataModel;
using UiPath.ProcessMining.Core.Services.Query.Services.Automation;
using UiPath.ProcessMining.Core.Services.Query.Services.TaskMining;
using UiPath.ProcessMining.DbtExecution;

namespace UiPath.ProcessMining.Services.AppTransformation;

public interface IAppTransformationService
{
    Task<TreeResponseDto> GetTransformationTreeAsync(AppId id, CancellationToken cancellationToken);
    
    #region blob storage operations
    
    /// <summary>
    /// The project is available as a stream keyed by stage, or as a SAS URI keyed by both app and
    /// stage. A SAS URI is a signed Azure Storage link that can be handed on instead of streaming
    /// the content.
    /// </summary>
    Task<Stream> GetDbtProjectAsync(StageId id, CancellationToken cancellationToken);
    
    Task<Uri> GetDbtProjectSasUriAsync(AppId appId, StageId stageId, CancellationToken cancellationToken);
    
    #endregion
    
    #region Input Tables
    
    /// <summary>
    /// The sort parameter has the same TransformationDataRequestDto type that the
    /// GetInputTableAsync overloads call body.
    /// </summary>
    Task<TransformationDataResponseDto> GetTransformationFileOutputAsync(
        TenantId tenantId,
        AppId appId,
        StageId stageId,
        string tableName,
        Core.Apps.TransformationDataRequestDto sort,
        CancellationToken cancellationToken);
    
    /// <summary>
    /// Two overloads read an input table, one by table name and one by DatasourceId, and both are
    /// scoped to a tenant and a stage.
    /// </summary>
    Task<TransformationDataResponseDto> GetInputTableAsync(TenantId tenantId, StageId id, string table, Core.Apps.TransformationDataRequestDto body, CancellationToken cancellationToken);
    
    Task<TransformationDataResponseDto> GetInputTableAsync(TenantId tenantId, StageId id, DatasourceId datasourceId, Core.Apps.TransformationDataRequestDto body, CancellationToken cancellationToken);
    
    Task CancelLoadAsync(StageId id, CancellationToken cancellationToken);
    
    Task DeleteInputTableAsync(TenantId tenantId, StageId id, AppId appId, DatasourceId datasourceId, CancellationToken cancellationToken);
    
    Task ReLoadInputTablesAsync(TenantId tenantId, StageId stageId, CancellationToken cancellationToken);

    Task<bool> SetEditModeAsync(AppId id, TenantId tenantId, EditModeAction action, CancellationToken cancellationToken);
    
    Task DeleteDbtAppAsync(AppId id, bool keepBuildStatusAndTimestamp, CancellationToken cancellationToken);
    
    #endregion
    
    #region Files
    
    // return new etag of file
    Task<long> WriteFileAsync(AppId id, string path, byte[] content, long etag, CancellationToken cancellationToken);
    
    /// <summary>
    /// Each FileWriteRequest describes one file, and the outcome of the whole batch comes back as a
    /// single FileBatchWriteResponse.
    /// </summary>
    Task<FileBatchWriteResponse> WriteFileBatchAsync(AppId id, IEnumerable<FileWriteRequest> requests, CancellationToken cancellationToken);
    
    Task<ReadTransformationResponseDto> ReadFileAsync(AppId id, string path, CancellationToken cancellationToken);

    Task<ReadTransformationResponseDto> TryReadCompiledFileAsync(AppId id, string path, CancellationToken cancellationToken);

    /// <summary>
    /// Yields each file as a tuple of raw bytes, eTag and path, so callers can use await foreach to
    /// handle files one at a time instead of loading all of them first.
    /// </summary>
    IAsyncEnumerable<(byte[] content, long etag, string path)> ReadAllFilesAsync(AppId id, CancellationToken cancellationToken);

    /// <summary>
    /// Deleting and moving take the eTag the caller last read, and MoveAsync also takes a
    /// TreeNodeType, so the caller states the kind of node being moved.
    /// </summary>
    Task DeleteFileAsync(AppId id, string path, long eTag, CancellationToken cancellationToken);
    
    Task MoveAsync(AppId id, string oldPath, string newPath, long eTag, TreeNodeType type, CancellationToken cancellationToken);
    
    /// <summary>
    /// Unlike the file calls, creating and deleting folders takes no eTag.
    /// </summary>
    Task CreateFolderAsync(AppId id, string path, CancellationToken cancellationToken);
    
    Task DeleteFolderAsync(AppId id, string path, CancellationToken cancellationToken);
    
    #endregion
     
    #region DAG Building and Console Output
    
    /// <summary>
    /// Build the Dbt project
    /// </summary>
    Task<StartBuildActivityIn> BuildAsync(AppId id, TenantId tenantId, BuildRequestDto request, bool useTemporal, CancellationToken cancellationToken);

    /// <summary>
    /// Takes a StageInfoDto rather than an id, together with the tenant, and returns the DbtContext
    /// for that stage.
    /// </summary>
    Task<DbtContext> GetBuildContext(Common.Dto.StageInfoDto stageInfo, TenantId tenantId, CancellationToken cancellationToken);
    
    /// <summary>
    /// Build status is looked up per app, while GetBuildContext works per stage.
    /// </summary>
    Task<BuildStatusDto> GetBuildStatusAsync(AppId id, CancellationToken cancellationToken);
    
    #endregion
    
    #region Dbt Project file
    
    Task ImportTransformationProjectAsync(AppId id, Stream transformationProject, CancellationToken cancellationToken);
    
    Task<bool> ExportTransformationsToBlobStorageIfNeededAsync(AppId id, CancellationToken cancellationToken);
    
    /// <summary>
    /// Takes the uploaded zip as a stream and returns a stream, and
    /// ImportTransformationProjectAsync also takes the project as a stream.
    /// </summary>
    Task<Stream> ValidateAndProcessDbtProjectZipAsync(AppId id, Stream stream, CancellationToken cancellationToken);

    #endregion

    #region Data Model

    /// <summary>
    /// The model is read per stage type together with its eTag, and WriteDataModelAsync takes that
    /// eTag and returns a new one.
    /// </summary>
    Task<DataModelDtoWithETag> ReadDataModelAsync(AppId id, StageType stageType, CancellationToken cancellationToken);

    Task<long> WriteDataModelAsync(AppId id, DataModelDto dataModel, long eTag, CancellationToken cancellationToken);

    #endregion
    
    #region Data MappingS
    
    /// <summary>
    /// Write the data mapping
    /// </summary>
    Task<long> WriteDataMapping(AppId id, DataMappingDto dataMapping, long eTag, CancellationToken cancellationToken);
    
    /// <summary>
    /// Scaffolds tables
    /// Each manually mapped process mining  case identifier and fingerprint, and Case Data should have a table in the data model. If it is not present, the function adds a table into data model configuration.
    /// Resources and Activities tables are scaffolded to appropriate empty mappings.
    /// </summary>
    Task EnsureDataModelAsync(AppId id, CancellationToken cancellationToken);
    
    #endregion

    #region Build & Log / Dag

    /// <summary>
    /// Cancelling needs the tenant as well as the app, while reading build status and logs needs
    /// only the app.
    /// </summary>
    Task CancelTransformationAsync(AppId id, TenantId tenantId, CancellationToken cancellationToken);

    Task<bool> HasEltWorkspaceAsync(AppId id, CancellationToken cancellationToken);

    Task EnsureEltWorkspaceAsync(AppId id, CancellationToken cancellationToken);

    Task<IEnumerable<LogMessage>> GetBuildLogsAsync(AppId id, CancellationToken cancellationToken);

    #endregion

    #region Directory service

    Task<bool> FileExistsAsync(AppId id, string path, CancellationToken cancellationToken);

    Task<List<string>> GetConfiguredModelFoldersAsync(AppId id, CancellationToken cancellationToken);

    /// <summary>
    /// The final status arrives as the Protobuf BUILD_STATUS enum, not as the BuildStatusDto that
    /// GetBuildStatusAsync returns.
    /// </summary>
    Task ProcessFinalBuildStatusAsync(
        AppId appId,
        TenantId tenantId,
        BUILD_STATUS eventStatus,
        CancellationToken cancellationToken);

    Task HandleDbtCompleted(TenantId tenantId, AppId appId, StageId stageId, CancellationToken cancellationToken);
    /// <summary>
    /// The validation result comes back as a DataModelCheckResponseDto, and the caller passes
    /// isForImport.
    /// </summary>
    Task<DataModelCheckResponseDto> ValidateDataModelAndLogErrors(AppId id, DataModelDto dataModel, bool isForImport, CancellationToken cancellationToken);
    /// <summary>
    /// Like AddOrRefreshTaskMiningInputTableAsync, this is scoped by tenant, stage and app and
    /// returns a string. The task mining variant also takes the analysis request.
    /// </summary>
    Task<string> AddOrRefreshAutomationInputTableAsync(TenantId tenantId, StageId stageId, AppId appId, CancellationToken cancellationToken);

    Task ConfigureAutomationInputTablesForIngestionAsync(
        TenantId tenantId,
        StageId stageId,
        AppId appId,
        CancellationToken cancellationToken);

    /// <summary>
    /// Unlike the method above, this takes no AppId and is given the load queries and a datasource
    /// argument string instead.
    /// </summary>
    Task ConfigureAutomationAppsInputTablesForIngestionAsync(
        TenantId tenantId,
        StageId stageId,
        IAutomationLoadQueries loadQueries,
        string datasourceArgument,
        CancellationToken cancellationToken);

    Task UpdateLastBuildTimeForTransformationFiles(AppId id, TenantId tenantId, CancellationToken cancellationToken);

    Task DeleteInvalidatedFiles(AppId id, CancellationToken cancellationToken);

    /// <summary>
    /// The returned eTag is nullable, so callers must handle a mapping that comes back without one,
    /// as with GetDataMappingsFileDeriveDefault.
    /// </summary>
    Task<(DataMappingDto mappings, long? eTag)> GetDataMappingsFile(AppId appId, StageType stageType, CancellationToken cancellationToken);

    Task DataMappingsFileCdataSourceSettingsFallback(TenantId tenantId, Core.Entities.Stage stage, CancellationToken cancellationToken);

    Task<(DataMappingDto mappings, long? eTag)> GetDataMappingsFileDeriveDefault(AppId appId, StageType stageType, CancellationToken cancellationToken);

    Task<long> WriteAutomationDataConfigAsync(AppId appId, AutomationDataConfigFileDto config, long eTag, CancellationToken cancellationToken);

    Task<AutomationDataConfigWithEtagDto> GetAutomationDataConfigAsync(AppId appId, StageType stageType, CancellationToken cancellationToken);

    Task<DatasetId> EnsureInputDatasetId(StageId stageId, CancellationToken cancellationToken);
    Task<string> AddOrRefreshTaskMiningInputTableAsync(TenantId tenantId, StageId stageId, AppId appId, TaskMiningAnalysisRequestDto taskMiningAnalysisRequestDto, CancellationToken cancellationToken);

    /// <summary>
    /// ingestionId may be null, and passedDatasourceColumns supplies a schema for each
    /// DatasourceId.
    /// </summary>
    Task UpdateInputMappingFileFromDatasources(
        AppId appId, 
        StageId stageId,
        IngestionId? ingestionId,
        IDictionary<DatasourceId, DatasourceSchemaDto> passedDatasourceColumns,
        CancellationToken cancellationToken);

    /// <summary>
    /// This goes in the opposite direction to UpdateInputMappingFileFromDatasources and takes only
    /// the app and stage, with no schemas passed in.
    /// </summary>
    Task UpdateDatasourcesFromInputMapping(AppId appId, StageId stageId, CancellationToken cancellationToken);

    Task UpdatedPublishedDatasourcesFromDevMapping(AppId appId, CancellationToken cancellationToken);
    Task<DbtProjectYamlDto> ParseDbtProjectYamlFile(AppId appId, StageId stageId, StageType stageType, CancellationToken cancellationToken);
    /// <summary>
    /// Builds a DataMappingDto from the original mapping, the original sources YAML, the raw
    /// dataset status, the automation tables and the passed schemas. stageId is nullable here,
    /// unlike in the other stage-scoped calls.
    /// </summary>
    Task<DataMappingDto> GetDataMappingDtoFromDatasources(StageId? stageId, DataMappingDto origMapping, DbtSourcesDto origSourcesYaml, DatasetStatusDto rawDatasetStatus,
        AutomationDataConfigFileDto automationTables,
        IDictionary<DatasourceId, DatasourceSchemaDto> passedDatasourceColumns,
        CancellationToken cancellationToken);

    #endregion
}
