using UiPath.ProcessMining.Core.ExceptionHandling;

namespace UiPath.ProcessMining.Core.Services.MessageReporting;

/// <summary>
/// Signature of a printf-style logger with format arguments.
/// </summary>
internal delegate void LoggerFunction(string message, params object[] args);

/// <summary>
/// Internal errors; the error_source notes name the code that raises each one.
/// </summary>
public enum SystemError
{
    /// <workaround>
    ///     To help with debugging on <c>MessageAggregator</c> class.
    /// </workaround>
    FailedToExecuteCommand,

    /// <error_source>
    ///     <c>QueryService.ExecuteQueryState.NULL_CHECK_ZOMBIE</c> constant.
    /// </error_source>
    FieldWithUnknownDataType,

    /// <error_source>
    ///     <c>DataModelQueryService.ValidateFieldAndFixZombieDatatype_Inner</c> method.
    /// </error_source>
    FieldWithUnknownDataTypeInternal,

    /// <error_source>
    ///     <c>TableBuilder</c> constructor.
    /// </error_source>
    InvalidFieldBackingColumnType,

    /// <error_source>
    ///     <c>DataModelQueryService.ValidateFieldAndFixZombieDatatype_Inner</c> method.
    /// </error_source>
    RequiredTableIsMissing
}

/// <summary>
/// Errors caused by user data or configuration. Reordering members shifts their numeric values.
/// </summary>
public enum UserError
{
    /// <error_source>
    ///     <c>CustomMapping.Validate</c> method.
    /// </error_source>
    InvalidArguments,

    /// <summary>
    /// No error source is recorded for this member.
    /// </summary>
    RequiredColumnIsMissing,

    /// <error_source>
    ///     <c>TableDefinitionExtensions.ValidateTable</c> method.
    /// </error_source>
    RequiredFieldIsMissingOrAllNull,

    /// <error_source>
    ///     <c>TableBuilder</c> constructor.
    /// </error_source>
    ManyDuplicatePrimaryKeys,

    /// <error_source>
    ///     <c>DataModelQueryService.ValidateFieldAndFixZombieDatatype_Inner</c> method.
    /// </error_source>
    DataModelTableNotPresentInDatabase,

    /// <error_source>
    ///     <c>DataModelQueryService.ValidateFieldAndFixZombieDatatype_Inner</c> method.
    /// </error_source>
    DataModelPrimaryKeyNotPresentInDatabase,

    /// <error_source>
    ///     <c>TableColumnNameVerifier.Throw</c> method.
    /// </error_source>
    ColumnNameReserved,

    /// <error_source>
    ///     <c>TableColumnNameVerifier.Throw</c> method.
    /// </error_source>
    InvalidColumnName,

    /// <error_source>
    ///     <c>ViewBuilderService.Insert</c> method.
    /// </error_source>
    RecordsInTableWithNoCorrespondingRecordsToBeNullified,

    /// <error_source>
    ///     <c>EventLogService.GenerateCases</c> method.
    /// </error_source>
    AllEventsTableAreEmpty,
    
    /// <summary>
    /// Has no error source note, unlike most of its neighbours.
    /// </summary>
    EventLogTooLarge,

    /// <error_source>
    /// ProcessMining.Core.Services.Query.Materialization.MaterializationValidator
    /// </error_source>
    PrimaryKeyIsMissing
}

/// <summary>
/// Informational messages. Members are numbered implicitly, and only EventsAreNotConnected is
/// pinned to 22, so adding or removing a member above it can make two members share a value.
/// </summary>
public enum UserInformation
{
    /// <error_source>
    ///     <c>ViewBuilder.Materialize_BODY</c> method.
    /// </error_source>
    CreatingJoinMaterialization,


    /// <error_source>
    ///     <c>QueryToTableHelper.DropAndCreateTable</c> method.
    /// </error_source>
    CreatingTableIfNotExists,

    /// <error_source>
    ///     <c>QueryToTableHelper.DropAndCreateTable</c> method.
    /// </error_source>
    SavingModelForTable,

    CreatingNewEventsTable,

    CreatingNewCasesTable,

    CreatingNewTransitions,

    CreatingNewIndirectlyFollowedByTable,

    CreatingNewDerivedTable,


    /// <error_source>
    ///     <c>TableBuilder.ValidateInputTablesAndColumns</c> method.
    /// </error_source>
    SkippingTypeValidation,


    /// <error_source>
    ///     <c>MaterializationService.materializeTableGroup</c> method.
    /// </error_source>
    /// <error_source>
    ///     <c>MaterializationService.materializeTableGroup</c> method.
    /// </error_source>
    RunningMaterializationStep,

    /// <error_source>
    ///     <c>QueryMaterializationService.QueueMaterialization_BODY</c> method.
    /// </error_source>
    QueryMaterializationCompleted,

    /// <summary>The names MaterializationService reports these two messages under.</summary>
    MaterializationStep = RunningMaterializationStep,
    MaterializationStepCompleted = QueryMaterializationCompleted,


    /// <error_source>
    ///     <c>ViewBuilderService.generateIntegerIDColumn</c> method.
    /// </error_source>
    GeneratingIntegerId,

    /// <error_source>
    ///     <c>ViewBuilderService.generateReferenceViewForCaseSource</c> method.
    /// </error_source>
    GeneratingReferenceView,


    /// <error_source>
    ///     <c>ViewBuilderService.InstantiateViewAsTable</c> method.
    /// </error_source>
    /// <error_source>
    ///     <c>ViewBuilderService.InstantiateViewAsTable</c> method.
    /// </error_source>
    InstantiatingView,


    /// <error_source>
    ///     <c>ViewBuilderService.addMissingPrimaryKeyColumn</c> method.
    /// </error_source>
    /// <error_source>
    ///     <c>MaterializeService.addMissingPrimaryKeyColumn</c> method.
    /// </error_source>
    AddingMissingPrimaryKey,

    AddingTransitionInformation,

    /// <error_source>
    ///     <c>TransitionService.MaterializeTransitionsTable_DMLQuery</c> method.
    /// </error_source>
    UpdatingStatistics,

    CreatedClusterIndex,

    /// <error_source>
    /// uipath-hq.data_exporter.QmExporterService.QmExportService
    /// </error_source>
    SuccessfullyExportedTable,
    
    /// <summary>
    /// Has the same name as a UserError member; the two are separate enums.
    /// </summary>
    RecordsInTableWithNoCorrespondingRecordsToBeNullified,
    
    QueueItemsSent,
    
    LoadingMaterializationDetails,

    /// <error_source>
    ///     <c>MaterializationService.CreateEvents_DMLQuery</c> method.
    /// </error_source>
    EventsAreNotConnected = 22
}

/// <summary>
/// Warnings that are reported while processing goes on.
/// </summary>
public enum UserWarning
{
    ExistingColumnWillBeReplaced,

    /// <error_source>
    ///     <c>MaterializationService.DropTableIfExist_BODY</c> method.
    /// </error_source>
    ExistingTableWillBeReplaced,

    /// <error_source>
    ///     <c>ViewBuilderService.Insert</c> method.
    /// </error_source>
    RecordsInTableWithNoCorrespondingRecordsToBeDeleted,

    /// <error_source>
    ///     <c>TableBuilder</c> constructor.
    /// </error_source>
    InvalidFieldBackingColumnType,

    /// <error_source>
    ///     <c>TableBuilder</c> constructor.
    /// </error_source>
    SomeDuplicatePrimaryKeys,

    /// <error_source>
    /// uipath-hq.data_exporter.QmExporterService.QmExporterDetailsFactory
    /// </error_source>
    CannotExportTable,

    /// <error_source>
    /// uipath-hq.data_exporter.DefaultExportQueueManager.TryToQueue
    /// </error_source>
    ErrorWhileExportingTable,

    /// <error_source>
    /// uipath-hq.data_exporter.DefaultExportQueueManager.TryToQueue
    /// </error_source>
    QueueLimitReached,

    /// <error_source>
    /// uipath-hq.data_exporter.DefaultExportQueueManager.SendAllRemainingItemsInQueue
    /// </error_source>
    CannotSendQueueItems,
    
    /// <error_source>
    /// DataQueryService
    /// </error_source>
    EventLogLargeComparedToInput,

    /// <summary>
    /// No error source is recorded for this member.
    /// </summary>
    RowsAreFilteredOutBecauseOfNullValuesInMandatoryField
}
