/*
 * Defines the set of keys that name error conditions, one member per condition, and gives each
 * member exactly one MessageCategory attribute classifying it as Technical, Unexpected, User or
 * Warning. The JsonConverter attribute binds the whole type to ErrorMessageKeysJsonConverter, so
 * Newtonsoft.Json uses that converter whenever it reads or writes one of these keys. No member
 * sets an explicit value, so the underlying integers follow declaration order, from 0 for
 * GenericError up to 313 for SetOfRulesHasAssignments, 314 members in all. Most members are
 * Unexpected. GenericError is the only Technical member, MessagesForCalculatedField is the only
 * Warning member, and ten members are User.
 */
using Newtonsoft.Json;
using UiPath.ProcessMining.ErrorReporting;

namespace UiPath.ProcessMining.Core.ExceptionHandling;

/// <summary>
/// Because the attribute sits on the enum type rather than on individual properties, any property
/// of this type that Newtonsoft.Json serializes goes through ErrorMessageKeysJsonConverter without
/// needing its own attribute. Whether a key appears in JSON as a name or a number is therefore
/// decided by that converter, not by this declaration. The attribute belongs to Newtonsoft.Json, so
/// other serializers such as System.Text.Json do not pick it up.
/// </summary>
[JsonConverter(typeof(ErrorMessageKeysJsonConverter))]
public enum ErrorMessageKeys
{
    /// <summary>
    /// GenericError gets the implicit value 0, so default(ErrorMessageKeys) and any unassigned
    /// field of this type also read as GenericError. A key that was never set cannot be told apart
    /// from a real GenericError. It is the only member in the Technical category.
    /// </summary>
    [MessageCategory(MessageCategory.Technical)]
    GenericError,
    /// <summary>
    /// From here on each member's value is one more than the one before it: AppNameTooLong is 1 and
    /// ApplicationDoesNotHaveSuccessfulIngestion is 2. Inserting a member between them would make
    /// the latter 3 and shift every later member by one, so a stored or transmitted integer form of
    /// a key would then name a different member. Adding new members after the last one leaves every
    /// existing value unchanged.
    /// </summary>
    [MessageCategory(MessageCategory.Unexpected)]
    AppNameTooLong,
    [MessageCategory(MessageCategory.Unexpected)]
    ApplicationDoesNotHaveSuccessfulIngestion,
    [MessageCategory(MessageCategory.Unexpected)]
    AutomatedFieldNotBoolean,
    [MessageCategory(MessageCategory.Unexpected)]
    CannotImportWithRunningBuild,
    [MessageCategory(MessageCategory.Unexpected)]
    DataPlatformNotFound,
    [MessageCategory(MessageCategory.Unexpected)]
    InvalidDataPlatform,
    [MessageCategory(MessageCategory.Unexpected)]
    DatabricksNotEnabled,
    [MessageCategory(MessageCategory.Unexpected)]
    DataModelHasChanges,
    [MessageCategory(MessageCategory.Unexpected)]
    DuplicateAutomationIds,
    [MessageCategory(MessageCategory.Unexpected)]
    DuplicateFieldInTable,
    /// <summary>
    /// DuplicateTables, with value 11, and DuplicateTable further down, with value 294, are
    /// separate members with separate values. Code that compares or parses keys by name must use
    /// the exact one it means, because C# enum names are matched character for character.
    /// </summary>
    [MessageCategory(MessageCategory.Unexpected)]
    DuplicateTables,
    [MessageCategory(MessageCategory.Unexpected)]
    DuplicateId,
    [MessageCategory(MessageCategory.Unexpected)]
    EltEditorNotInitialized,
    [MessageCategory(MessageCategory.Unexpected)]
    EventCostFieldNotCurrency,
    [MessageCategory(MessageCategory.Unexpected)]
    FailedToUploadAppSpecificDbtProject,
    [MessageCategory(MessageCategory.Unexpected)]
    FailedToUploadDataToBlobStorage,
    /// <summary>
    /// FieldHasUnexpectedKind, FieldInMultipleTables, FieldNotFound and FieldNotInTable are four
    /// distinct keys. A consumer switching on the key can therefore tell these field-lookup
    /// outcomes apart without inspecting any message text.
    /// </summary>
    [MessageCategory(MessageCategory.Unexpected)]
    FieldHasUnexpectedKind,
    [MessageCategory(MessageCategory.Unexpected)]
    FieldInMultipleTables,
    [MessageCategory(MessageCategory.Unexpected)]
    FieldNotFound,
    [MessageCategory(MessageCategory.Unexpected)]
    FieldNotInTable,
    [MessageCategory(MessageCategory.Unexpected)]
    FieldsFormCycle,
    [MessageCategory(MessageCategory.Unexpected)]
    IngestionTooNew,
    [MessageCategory(MessageCategory.Unexpected)]
    IngestionTooOld,
    [MessageCategory(MessageCategory.Unexpected)]
    InvalidApplicationType,
    [MessageCategory(MessageCategory.Unexpected)]
    InvalidDbtProjectYaml,
    [MessageCategory(MessageCategory.Unexpected)]
    InvalidTableId,
    [MessageCategory(MessageCategory.Unexpected)]
    InvalidFilePath,
    /// <summary>
    /// The five InvalidIdentifier members give one key per identifier rule: double underscore,
    /// empty, too long, non-alphanumeric and leading digit. The key alone then shows which rule was
    /// broken. All five share the Unexpected category, so the category does not separate them.
    /// </summary>
    [MessageCategory(MessageCategory.Unexpected)]
    InvalidIdentifierDoubleUnderscore,
    [MessageCategory(MessageCategory.Unexpected)]
    InvalidIdentifierEmpty,
    [MessageCategory(MessageCategory.Unexpected)]
    InvalidIdentifierTooLong,
    [MessageCategory(MessageCategory.Unexpected)]
    InvalidIdentifierNonAlphanumeric,
    [MessageCategory(MessageCategory.Unexpected)]
    InvalidIdentifierStartsWithDigit,
    [MessageCategory(MessageCategory.Unexpected)]
    InvalidJsonModel,
    [MessageCategory(MessageCategory.Unexpected)]
    InvalidOrNoIngestion,
    [MessageCategory(MessageCategory.Unexpected)]
    InvalidVersion,
    [MessageCategory(MessageCategory.Unexpected)]
    InvalidZipArchive,
    [MessageCategory(MessageCategory.Unexpected)]
    JsonNotUnderstandable,
    [MessageCategory(MessageCategory.Unexpected)]
    MissingCaseId,
    [MessageCategory(MessageCategory.Unexpected)]
    MissingPrimaryKey,
    [MessageCategory(MessageCategory.Unexpected)]
    MissingSelectedProcess,
    [MessageCategory(MessageCategory.Unexpected)]
    MissingBpmnModel,
    [MessageCategory(MessageCategory.Unexpected)]
    MissingProcessTree,
    [MessageCategory(MessageCategory.Unexpected)]
    MissingTriggerConditions,
    [MessageCategory(MessageCategory.Unexpected)]
    MultipleProcesses,
    [MessageCategory(MessageCategory.Unexpected)]
    MultipleTableIds,
    [MessageCategory(MessageCategory.Unexpected)]
    NoAppName,
    [MessageCategory(MessageCategory.Unexpected)]
    NoSampleData,
    [MessageCategory(MessageCategory.Unexpected)]
    NoTransformationsFound,
    [MessageCategory(MessageCategory.Unexpected)]
    NonEmptyBodyOnPutFolderRequestNotAllowed,
    [MessageCategory(MessageCategory.Unexpected)]
    NumericVariationIdRequired,
    [MessageCategory(MessageCategory.Unexpected)]
    OptimizationOnMoreThanOneNonCaseTable,
    [MessageCategory(MessageCategory.Unexpected)]
    OptimizationOriginalsEmpty,
    [MessageCategory(MessageCategory.Unexpected)]
    PathNotSpecified,
    [MessageCategory(MessageCategory.Unexpected)]
    PrincipalNotInTenant,
    [MessageCategory(MessageCategory.Unexpected)]
    RunFileRequired,
    [MessageCategory(MessageCategory.Unexpected)]
    ServiceUnavailable,
    [MessageCategory(MessageCategory.Unexpected)]
    TableNameStartsWithUnderscore,
    [MessageCategory(MessageCategory.Unexpected)]
    TableNotFound,
    [MessageCategory(MessageCategory.Unexpected)]
    TablesFormCycle,
    [MessageCategory(MessageCategory.Unexpected)]
    TablesNotConnected,
    [MessageCategory(MessageCategory.Unexpected)]
    TableIsDeleted,
    [MessageCategory(MessageCategory.Unexpected)]
    TagsColumnsNotInSameTable,
    [MessageCategory(MessageCategory.Unexpected)]
    TransformationFileBusy,
    [MessageCategory(MessageCategory.Unexpected)]
    TransformationFileConflict,
    /// <summary>
    /// The TransformationFile members carry separate keys for not found, busy, conflict, failed
    /// operation and disallowed operation, all in the Unexpected category. Adding another
    /// transformation-file case here, rather than after the last member, would shift the values of
    /// every member below it.
    /// </summary>
    [MessageCategory(MessageCategory.Unexpected)]
    TransformationFileNotFound,
    [MessageCategory(MessageCategory.Unexpected)]
    TransformationFileOperationFailed,
    [MessageCategory(MessageCategory.Unexpected)]
    TransformationFileOperationNotAllowed,
    [MessageCategory(MessageCategory.Unexpected)]
    TransformationInvalidTableName,
    [MessageCategory(MessageCategory.Unexpected)]
    TransformationOutputOnlyAvailableOnSqlOrCsv,
    [MessageCategory(MessageCategory.Unexpected)]
    TransformationOutputSortColumnNotExist,
    [MessageCategory(MessageCategory.Unexpected)]
    TransformationOutputColumnNotExist,
    [MessageCategory(MessageCategory.Unexpected)]
    TransformationOutputTableNotExist,
    [MessageCategory(MessageCategory.Unexpected)]
    TransformationOutputDataWarehouseError,
    [MessageCategory(MessageCategory.Unexpected)]
    TransformationWaitingToStart,
    [MessageCategory(MessageCategory.Unexpected)]
    TransformationBuildAlreadyInProgress,
    [MessageCategory(MessageCategory.Unexpected)]
    TransformationInputTableNotExist,
    /// <summary>
    /// ETagFileConflict and the three ETags members are spelled with a capital T.
    /// InvalidEtagHeader, further down, is spelled with a lowercase t. Enum.Parse and name
    /// comparisons are case-sensitive by default, so code that looks these keys up by name must use
    /// each spelling exactly as declared.
    /// </summary>
    [MessageCategory(MessageCategory.Unexpected)]
    ETagFileConflict,
    [MessageCategory(MessageCategory.Unexpected)]
    ETagsNotFound,
    [MessageCategory(MessageCategory.Unexpected)]
    ETagsNotValid,
    [MessageCategory(MessageCategory.Unexpected)]
    ETagsMissing,
    [MessageCategory(MessageCategory.Unexpected)]
    UpdatingReadOnlyFileNotAllowed,
    [MessageCategory(MessageCategory.Unexpected)]
    RenamingToInternalFileNotAllowed,
    [MessageCategory(MessageCategory.Unexpected)]
    InvalidProcessMiningAppPackage,
    [MessageCategory(MessageCategory.Unexpected)]
    UploadIdNotFound,
    [MessageCategory(MessageCategory.Unexpected)]
    OnlyCustomAndTransactionTypeDataSourceAppsCanBeExported,
    [MessageCategory(MessageCategory.Unexpected)]
    OnlyCustomAndTransactionTypeDataSourceAppsCanBeImported,
    [MessageCategory(MessageCategory.Unexpected)]
    MigrateFromDatabricksNotSupported,
    [MessageCategory(MessageCategory.Unexpected)]
    MigrateToDatabricksNotSupported,
    [MessageCategory(MessageCategory.Unexpected)]
    InvalidSettingsFile,
    [MessageCategory(MessageCategory.Unexpected)]
    ImportingDatabricksAppNotSupported,
    [MessageCategory(MessageCategory.Unexpected)]
    DeletingSettingsFileNotAllowedForDatabricks,
    [MessageCategory(MessageCategory.Unexpected)]
    DirectoryNameShouldNotEndWithDot,
    [MessageCategory(MessageCategory.Unexpected)]
    DirectoryNameOnlyContainsDots,
    [MessageCategory(MessageCategory.Unexpected)]
    DatasetIdNotFound,
    [MessageCategory(MessageCategory.Unexpected)]
    MissingSchemaName,
    [MessageCategory(MessageCategory.Unexpected)]
    MissingExportColumnName,
    [MessageCategory(MessageCategory.Unexpected)]
    MetricNotFound,
    [MessageCategory(MessageCategory.Unexpected)]
    StacksMaxCountUnsupported,
    [MessageCategory(MessageCategory.Unexpected)]
    StacksWithoutGroupByUnsupported,
    [MessageCategory(MessageCategory.Unexpected)]
    DatasourceNotFound,
    [MessageCategory(MessageCategory.Unexpected)]
    FailedToCreateSessionForBuild,
    [MessageCategory(MessageCategory.Unexpected)]
    MissingProcesses,
    [MessageCategory(MessageCategory.Unexpected)]
    MappingForQueryDatasourceNotAllowed,
    [MessageCategory(MessageCategory.Unexpected)]
    CannotParseCsvFile,
    /// <summary>
    /// CannotParseCsvFile is the general key, and the three members after it name specific header
    /// problems: an empty column, a duplicate column and an invalid column name. All four are
    /// Unexpected, so only the member itself tells the general case apart from a header case.
    /// </summary>
    [MessageCategory(MessageCategory.Unexpected)]
    CannotParseCsvFileHeaderEmptyColumn,
    [MessageCategory(MessageCategory.Unexpected)]
    CannotParseCsvFileHeaderDuplicateColumn,
    [MessageCategory(MessageCategory.Unexpected)]
    CannotParseCsvFileInvalidColumnName,
    [MessageCategory(MessageCategory.Unexpected)]
    ProcessNotFound,
    [MessageCategory(MessageCategory.Unexpected)]
    ProcessIdRequired,
    [MessageCategory(MessageCategory.Unexpected)]
    EventTableUsedInQuery,
    [MessageCategory(MessageCategory.Unexpected)]
    AggregateFilterOnDifferentTableThanAggregate,
    [MessageCategory(MessageCategory.Unexpected)]
    AggregateInDetailsRequest,
    [MessageCategory(MessageCategory.Unexpected)]
    ArgumentKindUnsupported,
    [MessageCategory(MessageCategory.Unexpected)]
    ArgumentNotFound,
    [MessageCategory(MessageCategory.Unexpected)]
    BadBinValue,
    [MessageCategory(MessageCategory.Unexpected)]
    BadTenant,
    [MessageCategory(MessageCategory.Unexpected)]
    BadOrganization,
    [MessageCategory(MessageCategory.Unexpected)]
    BinningFieldKindPairNotSupported,
    [MessageCategory(MessageCategory.Unexpected)]
    BinsNotSorted,
    [MessageCategory(MessageCategory.Unexpected)]
    ByCasePerFilterUnsupported,
    [MessageCategory(MessageCategory.Unexpected)]
    CannotAddRole,
    [MessageCategory(MessageCategory.Unexpected)]
    CannotChangeRoleMemberships,
    [MessageCategory(MessageCategory.Unexpected)]
    CannotDeleteGroup,
    [MessageCategory(MessageCategory.Unexpected)]
    CannotCancelIngestion,
    [MessageCategory(MessageCategory.Unexpected)]
    DbtProjectFileNotFound,
    /// <summary>
    /// The start and end of a date-time filter range have separate keys, so the key itself shows
    /// which bound was not in UTC.
    /// </summary>
    [MessageCategory(MessageCategory.Unexpected)]
    DateTimeFilterRangeStartNotUtc,
    [MessageCategory(MessageCategory.Unexpected)]
    DateTimeFilterRangeEndNotUtc,
    [MessageCategory(MessageCategory.Unexpected)]
    DimensionForEdgeFilterUnsupported,
    [MessageCategory(MessageCategory.Unexpected)]
    DuplicateColumnsInDetailsRequest,
    [MessageCategory(MessageCategory.Unexpected)]
    DuplicateMetricIdInDataRequest,
    [MessageCategory(MessageCategory.Unexpected)]
    DuplicateProcessApp,
    [MessageCategory(MessageCategory.Unexpected)]
    DuplicateScheduledPipelineException,
    [MessageCategory(MessageCategory.Unexpected)]
    EmptyQuery,
    [MessageCategory(MessageCategory.Unexpected)]
    ExportCannotCombineBinningWithGroupBy,
    [MessageCategory(MessageCategory.Unexpected)]
    FieldAggregateIdConflict,
    [MessageCategory(MessageCategory.Unexpected)]
    FilterValuesRequired,
    [MessageCategory(MessageCategory.Unexpected)]
    FilterWithNestingUnsupported,
    [MessageCategory(MessageCategory.Unexpected)]
    GroupByCausesExplodingJoin,
    [MessageCategory(MessageCategory.Unexpected)]
    IndirectlyFollowsNullFromToUnsupported,
    /// <summary>
    /// IngestionAlreadyInProgress and IngestionInProgressTryingToDelete are distinct keys, with
    /// values 140 and 141. The attempted operation is carried by the key, not by a separate field.
    /// </summary>
    [MessageCategory(MessageCategory.Unexpected)]
    IngestionAlreadyInProgress,
    [MessageCategory(MessageCategory.Unexpected)]
    IngestionInProgressTryingToDelete,
    [MessageCategory(MessageCategory.Unexpected)]
    InvalidAppId,
    [MessageCategory(MessageCategory.Unexpected)]
    InvalidAppState,
    [MessageCategory(MessageCategory.Unexpected)]
    InvalidEtagHeader,
    [MessageCategory(MessageCategory.Unexpected)]
    InvalidExpression,
    [MessageCategory(MessageCategory.Unexpected)]
    InvalidIngestionCode,
    [MessageCategory(MessageCategory.Unexpected)]
    InvalidPrincipalId,
    [MessageCategory(MessageCategory.Unexpected)]
    MissingArgument,
    [MessageCategory(MessageCategory.Unexpected)]
    MissingMatchIfHeader,
    [MessageCategory(MessageCategory.Unexpected)]
    MultipleColumSort,
    [MessageCategory(MessageCategory.Unexpected)]
    MultipleDbtProjectsFound,
    [MessageCategory(MessageCategory.Unexpected)]
    NegativeOrZeroDuration,
    [MessageCategory(MessageCategory.Unexpected)]
    NoCaseTableReference,
    [MessageCategory(MessageCategory.Unexpected)]
    NoLogsFoundForIngestion,
    [MessageCategory(MessageCategory.Unexpected)]
    NonAppTypeEditsNotSupportedAnymore,
    [MessageCategory(MessageCategory.Unexpected)]
    NonBpmnMinerType,
    /// <summary>
    /// NotAuthorized and NotAuthenticated are adjacent but separate members, with values 157 and
    /// 158, and both are in the Unexpected category. The category alone cannot distinguish an
    /// authentication failure from an authorization failure; only the member can.
    /// </summary>
    [MessageCategory(MessageCategory.Unexpected)]
    NotAuthorized,
    [MessageCategory(MessageCategory.Unexpected)]
    NotAuthenticated,
    [MessageCategory(MessageCategory.Unexpected)]
    ObjectTooLarge,
    [MessageCategory(MessageCategory.Unexpected)]
    PaginationSortInvalid,
    [MessageCategory(MessageCategory.Unexpected)]
    PercentageAggregationRequiresBool,
    [MessageCategory(MessageCategory.Unexpected)]
    PercentileMissingIncorrect,
    [MessageCategory(MessageCategory.Unexpected)]
    PercentileAggregationNotSupported,
    [MessageCategory(MessageCategory.Unexpected)]
    PrincipalTypeMismatch,
    [MessageCategory(MessageCategory.Unexpected)]
    PublishAppIngestionAlreadyInProgress,
    [MessageCategory(MessageCategory.Unexpected)]
    QueryLimitNegativeNumber,
    [MessageCategory(MessageCategory.Unexpected)]
    RcaRequestOnNonCaseIdField,
    [MessageCategory(MessageCategory.Unexpected)]
    SinceVersionHigherThanLatestEdit,
    [MessageCategory(MessageCategory.Unexpected)]
    SortFieldNotSelected,
    [MessageCategory(MessageCategory.Unexpected)]
    UnsupportedNumberOfArguments,
    [MessageCategory(MessageCategory.Unexpected)]
    TooManyValues,
    [MessageCategory(MessageCategory.Unexpected)]
    UnknownAggregation,
    [MessageCategory(MessageCategory.Unexpected)]
    UnexpectedDataPipelineResponse,
    [MessageCategory(MessageCategory.Unexpected)]
    UnsupportedFileFormat,
    [MessageCategory(MessageCategory.Unexpected)]
    UnsupportedFilterTypeKind,
    [MessageCategory(MessageCategory.Unexpected)]
    UnsupportedOperationArgument,
    [MessageCategory(MessageCategory.Unexpected)]
    UnsupportedDataKindForCalculatedField,
    /// <summary>
    /// The aggregate, function, operator and constant argument checks each have a singular DataKind
    /// key and a plural DataKinds key, declared as adjacent pairs, eight members in all. Each pair
    /// is two distinct values: for example, UnsupportedAggregateArgumentDataKind is 178 and
    /// UnsupportedAggregateArgumentDataKinds is 179.
    /// </summary>
    [MessageCategory(MessageCategory.Unexpected)]
    UnsupportedAggregateArgumentDataKind,
    [MessageCategory(MessageCategory.Unexpected)]
    UnsupportedAggregateArgumentDataKinds,
    [MessageCategory(MessageCategory.Unexpected)]
    UnsupportedFunctionArgumentDataKind,
    [MessageCategory(MessageCategory.Unexpected)]
    UnsupportedFunctionArgumentDataKinds,
    [MessageCategory(MessageCategory.Unexpected)]
    UnsupportedOperatorArgumentDataKind,
    [MessageCategory(MessageCategory.Unexpected)]
    UnsupportedOperatorArgumentDataKinds,
    [MessageCategory(MessageCategory.Unexpected)]
    UnsupportedConstantArgumentDataKind,
    [MessageCategory(MessageCategory.Unexpected)]
    UnsupportedConstantArgumentDataKinds,
    [MessageCategory(MessageCategory.Unexpected)]
    UnsupportedExpressionScopeAggregation,
    [MessageCategory(MessageCategory.Unexpected)]
    UnsupportedExpressionScopeRowBased,
    [MessageCategory(MessageCategory.Unexpected)]
    UnsupportedPercentileFieldKind,
    [MessageCategory(MessageCategory.Unexpected)]
    UnsupportedFunctionNesting,
    [MessageCategory(MessageCategory.Unexpected)]
    UnsupportedFieldReferenceOneTomany,
    [MessageCategory(MessageCategory.Unexpected)]
    UnsupportedProcessType,
    /// <summary>
    /// Despite its Exception suffix, ArithmeticOverflowException is an enum member, not an
    /// exception type. It is an ordinary key with value 192 in the Unexpected category and cannot
    /// be thrown or caught.
    /// </summary>
    [MessageCategory(MessageCategory.Unexpected)]
    ArithmeticOverflowException,
    [MessageCategory(MessageCategory.Unexpected)]
    TooManySplitPoints,
    [MessageCategory(MessageCategory.Unexpected)]
    TooFewSplitPoints,
    [MessageCategory(MessageCategory.Unexpected)]
    InvalidPercentageValue,
    [MessageCategory(MessageCategory.Unexpected)]
    InvalidPercentileValue,
    [MessageCategory(MessageCategory.Unexpected)]
    InvertProcessCroppingFilterUnsupported,
    [MessageCategory(MessageCategory.Unexpected)]
    MultipleProcessCroppingFilters,
    [MessageCategory(MessageCategory.Unexpected)]
    DatapipelineBadRequest,
    [MessageCategory(MessageCategory.Unexpected)]
    DataPlatformConflict,
    [MessageCategory(MessageCategory.Unexpected)]
    DatasetIdLimitExceeded,
    [MessageCategory(MessageCategory.Unexpected)]
    UnknownAutomationTable,
    [MessageCategory(MessageCategory.Unexpected)]
    UnspecifiedFEFilterType,
    [MessageCategory(MessageCategory.Unexpected)]
    UsingDeprecatedProperty,
    [MessageCategory(MessageCategory.Unexpected)]
    DuplicateAcceptedDeviation,
    [MessageCategory(MessageCategory.Unexpected)]
    AcceptedDeviationNotFound,
    /// <summary>
    /// The InputDataMapping members distinguish duplicate source table names, duplicate target
    /// table names, duplicate source field names, duplicate target field names and an unsupported
    /// source-name postfix. Five keys cover these cases, so source and target, and table and field,
    /// can be told apart from the key.
    /// </summary>
    [MessageCategory(MessageCategory.Unexpected)]
    InputDataMappingDuplicateSourceTableNames,
    [MessageCategory(MessageCategory.Unexpected)]
    InputDataMappingDuplicateTargetTableNames,
    [MessageCategory(MessageCategory.Unexpected)]
    InputDataMappingDuplicateSourceFieldNames,
    [MessageCategory(MessageCategory.Unexpected)]
    InputDataMappingDuplicateTargetFieldNames,
    [MessageCategory(MessageCategory.Unexpected)]
    InputDataMappingUnsupportedSourceNamePostFix,
    [MessageCategory(MessageCategory.Unexpected)]
    AggregateByPrimaryKey,
    [MessageCategory(MessageCategory.Unexpected)]
    InvalidFilterSpec,
    [MessageCategory(MessageCategory.Unexpected)]
    TooManyMetricsInProcessInsights,
    [MessageCategory(MessageCategory.Unexpected)]
    NoMetricsInProcessInsights,
    [MessageCategory(MessageCategory.Unexpected)]
    ProcessInsightsMetricMustBeNumeric,
    [MessageCategory(MessageCategory.Unexpected)]
    TenantIdNotFound,
    [MessageCategory(MessageCategory.Unexpected)]
    NoTenantId,
    [MessageCategory(MessageCategory.Unexpected)]
    NoTenantName,
    [MessageCategory(MessageCategory.Unexpected)]
    UnsupportedRequestedTenantStatus,
    [MessageCategory(MessageCategory.Unexpected)]
    UnsupportedCurrentTenantStatus,
    [MessageCategory(MessageCategory.Unexpected)]
    NoCallBackUrl,
    [MessageCategory(MessageCategory.Unexpected)]
    IngestionInWrongState,
    [MessageCategory(MessageCategory.Unexpected)]
    InvalidStageForApp,
    [MessageCategory(MessageCategory.Unexpected)]
    StageAlreadyExists,
    [MessageCategory(MessageCategory.Unexpected)]
    UnsupportedStageType,
    [MessageCategory(MessageCategory.Unexpected)]
    AppTypeDoesNotSupportDevStage,
    [MessageCategory(MessageCategory.Unexpected)]
    MigrationNeededForDevStage,
    [MessageCategory(MessageCategory.Unexpected)]
    FilterCollectionNotFound,
    [MessageCategory(MessageCategory.Unexpected)]
    PreviewAppFeatureFlagNotEnabled,
    [MessageCategory(MessageCategory.Unexpected)]
    EditVersionDoesntExist,
    [MessageCategory(MessageCategory.Unexpected)]
    FailedStateTransition,
    [MessageCategory(MessageCategory.Unexpected)]
    PreviouslyPublishedVersionEqualOrGreaterThanNewVersion,
    [MessageCategory(MessageCategory.Unexpected)]
    VersionMismatch,
    [MessageCategory(MessageCategory.Unexpected)]
    PublishDoesNotExist,
    [MessageCategory(MessageCategory.Unexpected)]
    DataWarehouseQueryFailed,
    [MessageCategory(MessageCategory.Unexpected)]
    ApplicationOperationNotAllowed,
    [MessageCategory(MessageCategory.Unexpected)]
    GraphLayoutCorrupted,
    [MessageCategory(MessageCategory.Unexpected)]
    GraphLayoutUnavailable,
    [MessageCategory(MessageCategory.Unexpected)]
    ProcessModelCorrupted,
    [MessageCategory(MessageCategory.Unexpected)]
    ProcessModelUnavailable,
    /// <summary>
    /// The SetOfRules and RestrictedField members from here through UseOfRestrictedFields are all
    /// Unexpected. SetOfRulesHasAssignments, which shares the SetOfRules prefix, is declared
    /// separately as the last member of the enum.
    /// </summary>
    [MessageCategory(MessageCategory.Unexpected)]
    DuplicateSetOfRulesName,
    [MessageCategory(MessageCategory.Unexpected)]
    RestrictedFieldAssignmentNotFound,
    [MessageCategory(MessageCategory.Unexpected)]
    RestrictedFieldCannotBeRemoved,
    [MessageCategory(MessageCategory.Unexpected)]
    RestrictedFieldNotFound,
    [MessageCategory(MessageCategory.Unexpected)]
    SetOfRulesAssignmentNotFound,
    [MessageCategory(MessageCategory.Unexpected)]
    SetOfRulesEmptyFilters,
    [MessageCategory(MessageCategory.Unexpected)]
    SetOfRulesNotFound,
    [MessageCategory(MessageCategory.Unexpected)]
    SetOfRulesOnlyCasesTableSupported,
    [MessageCategory(MessageCategory.Unexpected)]
    SetOfRulesFieldsTableNotInDataModel,
    [MessageCategory(MessageCategory.Unexpected)]
    SetOfRulesTableNotInDataModel,
    [MessageCategory(MessageCategory.Unexpected)]
    SetOfRulesFieldNotFound,
    [MessageCategory(MessageCategory.Unexpected)]
    SetOfRulesFieldNotAllowed,
    [MessageCategory(MessageCategory.Unexpected)]
    SpecialFieldCannotBeRestricted,
    [MessageCategory(MessageCategory.Unexpected)]
    UseOfRestrictedFields,
    /// <summary>
    /// OnlySignleObjectTableSupported, with value 256, is the first User-category member. It and
    /// UnsupportedRbacFilter on the next attribute are the two User keys in this part of the list.
    /// Changing the category attribute changes how the key is classified while leaving its value as
    /// it is.
    /// </summary>
    [MessageCategory(MessageCategory.User)]
    OnlySignleObjectTableSupported,
    [MessageCategory(MessageCategory.User)]
    UnsupportedRbacFilter,
    [MessageCategory(MessageCategory.Unexpected)]
    FieldNotReachable,
    [MessageCategory(MessageCategory.Unexpected)]
    CannotChangeFieldColumn,
    [MessageCategory(MessageCategory.Unexpected)]
    CannotAddFieldWhichAreUsedInRbac,
    [MessageCategory(MessageCategory.Unexpected)]
    CannotRemoveFieldWhichAreUsedInRbac,
    [MessageCategory(MessageCategory.Unexpected)]
    TooManyFields,
    [MessageCategory(MessageCategory.Unexpected)]
    ImportAppTooBig,
    [MessageCategory(MessageCategory.Unexpected)]
    IdentityClientUserLoginTimeout,
    [MessageCategory(MessageCategory.Unexpected)]
    WrongServiceType,
    [MessageCategory(MessageCategory.Unexpected)]
    MissingIdentityInfoInHttpContext,
    /// <summary>
    /// The Connection members split connection problems into not found, unsupported, unsupported
    /// version, unsupported authentication type, invalid, not enabled, duplicate and duplicate
    /// name. That gives eight keys, all Unexpected.
    /// </summary>
    [MessageCategory(MessageCategory.Unexpected)]
    ConnectionNotFound,
    [MessageCategory(MessageCategory.Unexpected)]
    ConnectionNotSupported,
    [MessageCategory(MessageCategory.Unexpected)]
    ConnectionVersionNotSupported,
    [MessageCategory(MessageCategory.Unexpected)]
    ConnectionAuthenticationTypeNotSupported,
    [MessageCategory(MessageCategory.Unexpected)]
    ConnectionNotValid,
    [MessageCategory(MessageCategory.Unexpected)]
    ConnectionNotEnabled,
    [MessageCategory(MessageCategory.Unexpected)]
    ConnectionDuplicate,
    [MessageCategory(MessageCategory.Unexpected)]
    ConnectionDuplicateName,
    [MessageCategory(MessageCategory.Unexpected)]
    BlobStorageInfoNotFound,
    /// <summary>
    /// The Extraction members cover invalid configuration, missing job status, failed operation,
    /// invalid settings, duplicate, not found and required data not available. They are declared
    /// consecutively, so their values run in an unbroken sequence from 281.
    /// </summary>
    [MessageCategory(MessageCategory.Unexpected)]
    ExtractionInvalidConfiguration,
    [MessageCategory(MessageCategory.Unexpected)]
    ExtractionJobStatusNotFound,
    [MessageCategory(MessageCategory.Unexpected)]
    ExtractionOperationFailed,
    [MessageCategory(MessageCategory.Unexpected)]
    ExtractionInvalidSettings,
    [MessageCategory(MessageCategory.Unexpected)]
    ExtractionDuplicate,
    [MessageCategory(MessageCategory.Unexpected)]
    ExtractionNotFound,
    [MessageCategory(MessageCategory.Unexpected)]
    ExtractionRequiredDataNotAvailable,
    [MessageCategory(MessageCategory.Unexpected)]
    ConnectionTablesFilterTooLarge,
    /// <summary>
    /// ConstantNullInCompareOperator, with value 284, is one of the ten User-category members,
    /// while the expression-limit keys just after it are Unexpected. Category is set per member and
    /// is never inherited from neighbours.
    /// </summary>
    [MessageCategory(MessageCategory.User)]
    ConstantNullInCompareOperator,
    [MessageCategory(MessageCategory.Unexpected)]
    CalculatedFieldUsesCroppingFilter,
    /// <summary>
    /// MaximumExpressionTreeDepthExceeded and MaximumExpressionTreeSizeExceeded are separate keys
    /// for the depth and size limits. A consumer can therefore tell which limit was hit without any
    /// extra data.
    /// </summary>
    [MessageCategory(MessageCategory.Unexpected)]
    MaximumExpressionTreeDepthExceeded,
    [MessageCategory(MessageCategory.Unexpected)]
    MaximumExpressionTreeSizeExceeded,
    [MessageCategory(MessageCategory.Unexpected)]
    MetricMustUseAtLeastOneField,
    [MessageCategory(MessageCategory.Unexpected)]
    MetricMustBeNumberLike,
    /// <summary>
    /// MessagesForCalculatedField, with value 290, is the only member in the Warning category.
    /// Every other key in the enum is Technical, Unexpected or User.
    /// </summary>
    [MessageCategory(MessageCategory.Warning)]
    MessagesForCalculatedField,
    [MessageCategory(MessageCategory.Unexpected)]
    ModelTooNew,
    [MessageCategory(MessageCategory.Unexpected)]
    TooManyTables,
    /// <summary>
    /// ModelComplex is in the User category, while ModelTooComplex further down is Unexpected. They
    /// are different members with different values, 293 and 297, so moving one of them to another
    /// category does not affect the other.
    /// </summary>
    [MessageCategory(MessageCategory.User)]
    ModelComplex,
    [MessageCategory(MessageCategory.Unexpected)]
    DuplicateTable,
    [MessageCategory(MessageCategory.Unexpected)]
    MoreThanOneObjectReference,
    [MessageCategory(MessageCategory.Unexpected)]
    DisallowedReference,
    [MessageCategory(MessageCategory.Unexpected)]
    ModelTooComplex,
    [MessageCategory(MessageCategory.Unexpected)]
    MissingrequiredTable,
    /// <summary>
    /// Each column check has a Warning key and an Error key declared next to each other. The
    /// Warning variant is in the User category and the Error variant in Unexpected. The category
    /// comes from the attribute, not the name suffix, so a member ending in Warning is not thereby
    /// in the Warning category.
    /// </summary>
    [MessageCategory(MessageCategory.User)]
    MissingColumnWarning,
    [MessageCategory(MessageCategory.Unexpected)]
    MissingColumnError,
    /// <summary>
    /// ColumnTypeIncorrectWarning (User, value 301) and ColumnTypeIncorrectError (Unexpected, value
    /// 302) follow the same pairing as the missing-column keys above them.
    /// </summary>
    [MessageCategory(MessageCategory.User)]
    ColumnTypeIncorrectWarning,
    [MessageCategory(MessageCategory.Unexpected)]
    ColumnTypeIncorrectError,
    [MessageCategory(MessageCategory.Unexpected)]
    MissingPrimaryKeyForTable,
    [MessageCategory(MessageCategory.Unexpected)]
    ForeignKeyMismatchesPrimaryKeyType,
    [MessageCategory(MessageCategory.Unexpected)]
    NoConsumptionPoolAvailable,
    [MessageCategory(MessageCategory.Unexpected)]
    MultiProcessAppNotAllowed,
    [MessageCategory(MessageCategory.Unexpected)]
    DataExtractorNotAllowed,
    /// <summary>
    /// MissingOrchestratorFolder is in the User category, like the three expression-rule keys that
    /// follow the next member. The Unexpected MismatchInDataModelType sits between them.
    /// </summary>
    [MessageCategory(MessageCategory.User)]
    MissingOrchestratorFolder,
    [MessageCategory(MessageCategory.Unexpected)]
    MismatchInDataModelType,
    /// <summary>
    /// DisallowedAggregationInRowBasedCalculation, DisallowedRowReferenceInAggregation and
    /// ExpressionNodesCannotShareIds are three consecutive User-category keys, values 309 to 311.
    /// These three plus the seven earlier ones make up all ten User members.
    /// </summary>
    [MessageCategory(MessageCategory.User)]
    DisallowedAggregationInRowBasedCalculation,
    [MessageCategory(MessageCategory.User)]
    DisallowedRowReferenceInAggregation,
    [MessageCategory(MessageCategory.User)]
    ExpressionNodesCannotShareIds,
    /// <summary>
    /// SetOfRulesHasAssignments is the last member, with value 313, and has no trailing comma, so
    /// adding a member after it means putting a comma here first. Each new member needs its own
    /// MessageCategory attribute, because an attribute applies only to the member it is placed on.
    /// </summary>
    [MessageCategory(MessageCategory.Unexpected)]
    SetOfRulesHasAssignments
}
