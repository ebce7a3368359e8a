/*
 * Gives each member of the nested Id enum a fixed integer, grouped by area. The private constants
 * set out bases 100 apart, from 100 up to 1800, and each block of Id starts at its base plus 1. A
 * member with no explicit value takes the previous value plus 1, so the order inside a block
 * decides the numbers. A block has room for 99 ids before it reaches the next base. The compiler
 * accepts duplicate enum values, so overrunning a block would silently reuse another area's
 * numbers.
 */
namespace UiPath.ProcessMining.Core.Extensions.LoggerExtensions;

internal static class LoggerEvents
{
    /// <summary>
    /// Each base is the previous one plus 100, so inserting or reordering a constant here moves
    /// every later block; a new area belongs at the end, after DbtExecution (1800).
    /// </summary>
    private const int Identity = 100;
    private const int Database = Identity + 100;
    private const int App = Database + 100;
    private const int Ingestion = App + 100;
    private const int FeatureFlags = Ingestion + 100;
    private const int ProcessMiningTechnology = FeatureFlags + 100;
    private const int MessageReporting = ProcessMiningTechnology + 100;
    private const int Severity3Alert = MessageReporting + 100;
    private const int ExceptionMiddleware = Severity3Alert + 100;
    private const int Request = ExceptionMiddleware + 100;
    private const int Archive = Request + 100;
    private const int DataPipeline = Archive + 100;
    private const int PurgeJob = DataPipeline + 100;
    private const int AppTransformation = PurgeJob + 100;
    private const int ProcessAutomation = AppTransformation + 100;
    private const int Tenant = ProcessAutomation + 100;
    private const int Notification = Tenant + 100;
    /// <summary>
    /// This is the last base and no base follows it; its block currently runs from 1801
    /// (DbtNoOutputArchiveUrl) to 1808 (DbtNoOutputDirectory).
    /// </summary>
    private const int DbtExecution = Notification + 100;

    /// <summary>
    /// Adding a member between two implicit ones shifts every later implicit value in that block by
    /// 1. To keep existing numbers unchanged, append at the block's end or give the new member an
    /// explicit value.
    /// </summary>
    internal enum Id
    {
        // Identity [100]
        InvalidOrganizationResponse = Identity + 1,
        BadOrganizationId,
        BadTenantId,
        TenantDoesNotExistInOrganizationFromResponse,
        /// <summary>
        /// An explicit value restarts the count: BadAccountIdUser is 106 although the member before
        /// it is 104, so 105 is unassigned and the members after it run from 107 to 112.
        /// </summary>
        BadAccountIdUser = Identity + 6,
        FailureRetrievingDirectoryGroup,
        NoUserForAudit,
        NoTenantForAudit,
        TenantAndAppTenantMismatch,
        UnsuccesfulOMSResponse,
        WrongServiceType,

        // Database [200]
        DatabaseOperationRetryAttempt = Database + 1,
        AddingProcessAppToDataBaseFailure,
        DatabaseOperationTimeout,
        QueryLimitExceeded,
        TransactionFailed,

        // App [300]
        AppJsonInvalid = App + 1,
        DeletingAppAlreadyInDeletingState,
        DeletingNonexistingApp,
        DbtProjectMissingAtAppPublication,
        JsonFileTooLarge,
        ReadmeFileTooLarge,
        TransitionApplicationFailed,
        MarkingSampleDataReadyWhileAppNotFound,
        CorruptedApp,
        AppsInDeletingStateForLong,
        AppsInCreatingStateForLong,
        /// <summary>
        /// CorruptedStage is 313 while AppsInCreatingStateForLong is 311, leaving 312 unassigned;
        /// the stage members after it take 314 to 316.
        /// </summary>
        CorruptedStage = App + 13,
        DeletingNonexistingStage,
        StageTransitionFailed,
        StageTransitionFailedWithException,

        // Ingestion [400]
        InvalidDataException = Ingestion + 1,
        SampleDataIngestionFailure,
        SampleFilesMissingAtAppPublication,
        CannotRetrieveSettingsJson,
        /// <summary>
        /// CopyS3ObjectFailed is 406 after CannotRetrieveSettingsJson at 404, leaving 405
        /// unassigned.
        /// </summary>
        CopyS3ObjectFailed = Ingestion + 6,
        DeleteBlobFailedStatuscode,
        UploadToBlobStorageFailedStatusCode,
        DeleteBlobFailed,
        UploadToBlobFailed,
        ErrorCloningDbtProject,
        CannotRetrieveAppLogs,
        SucceededWithoutSchemaName,
        IncompatibleIngestionState,

        // FeatureFlags [500]
        FeatureFlagDefaultValueMissing = FeatureFlags + 1,
        DuplicateFeatureFlag,

        // ProcessMiningTechnology [600]
        BadGlobalLayout = ProcessMiningTechnology + 1,
        ProcessMetadataRecordCannotBeRetrieved,

        // MessageReporting [700]
        WarningKeyTemplateMissing = MessageReporting + 1,

        // Severity3Alert [800]
        IdentityRequestWithinTransaction = Severity3Alert + 1,
        MissingTelemetryForMetadataDb,
        MissingTenantId,
        FeatureFlagObjectBadFormat,
        DbtBuildAlreadyRunning,
        DbtFailedToKillProcess,
        DbtBuildFailedDueToUnknownReason,
        DbtInvalidStatus,
        DbtLogsWriteUriNotProvided,
        /// <summary>
        /// Jumps to 811 after DbtLogsWriteUriNotProvided at 809, so 810 is unassigned.
        /// </summary>
        IngestionFailedTriggering = Severity3Alert + 11,
        QueryMaterializationExportingTableFailed,
        HandlingBuildRequestMessageDeadLetter,
        PlatformExceptionOccurred,
        HandlingRunResultsError,
        TenantMissingWarning,
        ReconsumptionFailedForTenant,
        /// <summary>
        /// Jumps to 819 after ReconsumptionFailedForTenant at 817, leaving 818 unassigned; the
        /// block then runs on to InvalidInefficiencyTables at 827.
        /// </summary>
        AutomatedTriggersNullIngestion = Severity3Alert + 19,
        ProcessOptimizationAppTypeKeyNotFound,
        MissingUserId,
        EditZeroMissing,
        GetInputMappingFromDatasourcesFailed,
        UnmappedAutomationType,
        ExceptionInStatusCallback,
        PurgeOperationExceptionOccurred,
        InvalidInefficiencyTables,

        // ExceptionMiddleware [900]
        AzureAPIRequestFailed = ExceptionMiddleware + 1,
        UncaughtNonCustomException,
        CustomException,
        CancellationRequestInGenericExceptionHandler,
        HttpRequestExceptionDetails,

        // Request [1000]
        FunnyRequest = Request + 1,
        CompletedTaskExecutionTimeOut,
        /// <summary>
        /// Skips 1003: CompletedTaskExecutionTimeOut is 1002 and this member is 1004.
        /// </summary>
        FaultedTaskExecutionTimeOut = Request + 4,
        CancelledTaskExecutionTimeOut,
        RedisCacheTimeout,
        KubernetesApiRequestFailed,
        AppOrTenantMissing,

        // Archive [1100]
        ArchiveEntryOutsideDestinationDirectory = Archive + 1,
        ArchiveEntryNameTooLong,
        ArchiveErrorConvertingZipToTar,

        // DataPipeline [1200]
        UnkownDataPipelineBadRequestInResponse = DataPipeline + 1,
        UnexpectedDataPipelineResponse,
        /// <summary>
        /// Set to 1204, so 1203 is unassigned after UnexpectedDataPipelineResponse at 1202.
        /// </summary>
        AppDeletingAppResourcesFailed = DataPipeline + 4,

        // PurgeJob [1300]
        PurgeJobPurgeAllBadResponse = PurgeJob + 1,
        PurgeJobMonitorCreatingAppsBadResponse,
        PurgeJobCleanupExportedAndUploadedAppsBadResponse,
        PurgeJobCancelActiveIngestionsSoftDeleteTenantBadResponse,
        PurgeJobUpdateTenantStatusToSoftDeleteBadResponse,
        PurgeJobPurgeTenantBadResponse,
        PurgeJobCleanupDanglingAppResourcesBadResponse,
        PurgeJobCleanupAuditBadResponse,
        PurgeJobSendRowCountTelemetryBadResponse,
        PurgeJobBackfillRowCountBadResponse,
        PurgeJobFailIngestionsAfterTimeoutBadResponse,
        PurgeJobFailIngestionsAfterTimeout,

        // AppTransformation [1400]
        AppTransformationFailedCreatingSession = AppTransformation + 1,
        AppTransformationErrorStartingBuild,

        // ProcessAutomation [1500]
        ProcessAutomationNotSupported = ProcessAutomation + 1,

        // Tenant [1600]
        TenantInDeletingStateForLong = Tenant + 1,

        // Notification [1700]
        FailedToPublishNotification = Notification + 1,

        // DbtExecution [1800]
        DbtNoOutputArchiveUrl = DbtExecution + 1,
        DbtNoRunResultsUrl,
        DbtNoDbtStateUrl,
        DbtCannotParseOutdatedFiles,
        DbtFallbackToDbtBehavior,
        DbtFallbackToRunEverything,
        DbtNoOutputFile,
        DbtNoOutputDirectory,
    }
}
