/*
 * Reconciles a process app's model with the user data model and with the database columns recorded
 * by the latest successful Dev ingestion. The instance methods load the app JSON through the app
 * model provider, read the stage from the repository and take its materialization details. They
 * then pass these to the static helpers: ApplyDataModelToApp first, then MissingFields, then
 * RemoveRedundantFields and AddMissingFields. ApplyAndSaveCurrentDataModel serializes the result
 * and appends it as an edit at the current version. Validation uses a complexity limit from a
 * feature flag and reports errors to telemetry, and QueryDbtDatabaseColumns builds column lists
 * per table from a warehouse describe query.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Extensions;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Model.Queries.Expressions;
using UiPath.ProcessMining.Core.Repositories.ProcessAppEdits;
using UiPath.ProcessMining.Core.Repositories.Stages;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Ast.Transform;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;
using UiPath.ProcessMining.Core.Services.Telemetry;
using UiPath.ProcessMining.Core.Utils;
using UiPath.ProcessMining.ErrorReporting;
using UiPath.ProcessMining.Core.FeatureFlags.Contract;

namespace UiPath.ProcessMining.Core.Services.DataModel;

public class DataModelService : IDataModelService
{
    private readonly IAppModelProviderService _applicationModelProviderService;
    private readonly IStageRepository _stageRepository;
    private readonly ITelemetryService _telemetryService;
    private readonly IProcessAppEditRepository _processAppEditRepository;
    private readonly IQueryExecutor _queryExecutor;
    private readonly IFeatureFlagProvider _featureProvider;

    public DataModelService(
        IAppModelProviderService applicationModelProviderService,
        IStageRepository stageRepository,
        ITelemetryService telemetryService,
        IProcessAppEditRepository processAppEditRepository,
        IQueryExecutor queryExecutor,
        IFeatureFlagProvider featureProvider
    )
    {
        _applicationModelProviderService = applicationModelProviderService;
        _stageRepository = stageRepository;
        _telemetryService = telemetryService;
        _processAppEditRepository = processAppEditRepository;
        _queryExecutor = queryExecutor;
        _featureProvider = featureProvider;
    }

    /// <summary>
    /// Returns the tables with missing fields. Fields can be missing for 2 reasons: either they exist in the QM details
    /// but not in the app (this can happen when creating a new ingestion using an older ingestion as the starting point
    /// for the app), or the field ids came from the core datamodel and so the field itself is not present in the app.data,
    /// but instead in the app.model and so it needs to be recreated.
    /// </summary>
    public static Dictionary<string, List<DatabaseColumnDto>> MissingFields(
        AppModelDto app,
        MaterializationDetailsDto? details
    )
    {
        // Without materialization details nothing can be missing, so callers get an empty map and
        // DataModelChanged then depends only on whether the data model changed the app.
        if (details == null)
        {
            return new Dictionary<string, List<DatabaseColumnDto>>();
        }

        // Maps each field id to the table that owns it; ToDictionary throws if the same field id
        // appears in two tables.
        var fieldToTable = app.Data.Tables
            .SelectMany(t => t.Fields.Select(f => (t, f)))
            .ToDictionary(x => x.f.Id, y => y.t.Id);

        var result = new Dictionary<string, List<DatabaseColumnDto>>();
        var tableColumns = details.GetDatabaseColumns();
        foreach (var table in app.Data.Tables)
        {
            // Columns already bound by a column field of this table; these are never reported as
            // missing.
            var columnsWithFields = table.Fields.OfType<ColumnFieldDto>().Select(f => f.Column).ToHashSet();

            // events are not "actual" tables, so we skip the creation of default
            // fields for them (they can have a person id and event name but these are still column fields)
            if (details.DataModel?.Tables.SingleOrDefault(t => t.Name == table.Id) is DataModelEventDto)
            {
                continue;
            }

            // A database column is missing when no column field of this table uses it, its id is
            // not internal, it is not the metadata column, and it is either listed in
            // ExistingFields or its id is owned by a different table. For example, if table Cases
            // has columns A and B, A already has a column field and B is an existing field, the
            // result holds Cases → [B]. Tables with no recorded columns fall back to an empty
            // sequence.
            var missingFields = (tableColumns
                .TryGetValue(table.Id) ?? Enumerable.Empty<DatabaseColumnDto>())
                .Where(f => !columnsWithFields.Contains(f.Column))
                .Where(f => !f.Id.IsInternal)
                .Where(
                    f =>
                        NonNullFields.FieldExists(details.ExistingFields, f.Column, table.Id, f.Id)
                        || (fieldToTable.TryGetValue(f.Id) is { } tableId
                        && tableId != table.Id)
                )
                .Where(field => field.Column.Value != "__metadata_uipath")
                .ToList();
            // Only tables with at least one missing column get an entry, so a non-empty result
            // always means something must be added.
            if (missingFields.Count != 0)
            {
                result.Add(table.Id, missingFields);
            }
        }
        return result;
    }

    public static DataModelDto? CreateDataModelFromApp(string appJson)
    {
        var appModel = AppModelDto.FromJson(appJson);
        return appModel.CreateDataModel();
    }

    public static Dictionary<string, List<DatabaseColumnDto>> ApplyCurrentDataModel(
        AppModelDto appModel,
        MaterializationDetailsDto? qmDetails,
        DataModelDto? userDataModel
    )
    {
        // The user data model is applied first so that missing fields are computed against the
        // updated tables; redundant fields are removed before the missing ones are added.
        appModel.ApplyDataModelToApp(userDataModel, qmDetails);

        var missingFields = MissingFields(appModel, qmDetails);
        appModel.RemoveRedundantFields(missingFields);
        // Use distinctBy ID because when no datamodel exists the count property fields are defined multiple times
        var extraFieldsDictironay = qmDetails?.ExtraFields?.DistinctBy(ef => ef.Field.Id).ToDictionary(ef => ef.Field.Id);
        // For an internal-prefixed column or a process field id that has an extra field
        // definition, the factory supplies that definition; otherwise it returns null and
        // AddMissingFields decides how the field is built.
        appModel.AddMissingFields(missingFields, field =>
        {
            if (!((field.Column.IsKnownInternalPrefixed || field.Id.IsProcessFieldId) && extraFieldsDictironay is not null &&
                extraFieldsDictironay.TryGetValue(field.Id, out var extraField)))
            {
                return null;
            }

            // A process field whose IsFilter is unset gets a copy with IsFilter true; the extra
            // field record itself is left unchanged.
            if (field.Id.IsProcessFieldId && !extraField.Field.IsFilter.HasValue)
            {
                return extraField.Field with
                {
                    IsFilter = true
                };
            }

            return extraField.Field;

        });

        // Returns the map computed before the additions, so callers see which columns were added
        // per table.
        return missingFields;
    }

    public static DataModelDto? RemoveEventInputTables(DataModelDto model, AppModelDto appDto)
    {
        // Works on a copy so that replacing Tables later does not change the caller's record.
        model = model with { };
        var tablesForModel = new HashSet<DataModelTableDtoBase>();
        // Keeps every non-event table, and keeps an event table only if the app data has a table
        // with that name.
        foreach (var t in model.Tables.Where(t => t is not DataModelEventDto
                    || appDto.Data.Tables.Any(appT => appT.Id == t.Name)))
        {
            tablesForModel.Add(t);
        }

        model = model with { Tables = tablesForModel };
        return model;
    }

    public async Task<DataModelCheckResponseDto> ValidateDataModel(
        AppId id,
        DataModelDto model,
        DatabaseColumnsDto? databaseColumns,
        CancellationToken cancellationToken
    )
    {
        // Validation always runs against the Dev stage app model, whatever stage the model is
        // meant for.
        var appModelDto = AppModelDto.FromJson(
            await _applicationModelProviderService.GetAppModelJsonForNewIngestionAsync(
                id,
                StageType.Dev,
                cancellationToken
            )
        );

        // The complexity limit is read from a feature flag and passed on to the validator.
        var allowedComplexity = _featureProvider.Get<int>("AllowedDatamodelComplexity.Number");
        var result = DataModelValidator.
            ValidateDataModelMessageDetails(appModelDto, model, databaseColumns, allowedComplexity, _applicationModelProviderService);

        // Column checks run only when columns are supplied; their messages merge into the same
        // set, so duplicates collapse.
        if (databaseColumns is not null)
        {
            result.UnionWith(DataModelValidator.ValidateDataModelColumns(appModelDto, model, databaseColumns, _applicationModelProviderService));
        }

        return new DataModelCheckResponseDto(result.Select(m => m.ToTranslatableMessageDto()).ToHashSet());
    }

    public async Task<DataModelCheckResponseDto> ValidateDataModelAndLogErrors(
        AppId id,
        DataModelDto model,
        DatabaseColumnsDto? databaseColumns,
        bool isForImport,
        CancellationToken cancellationToken
    )
    {
        // For imports the columns are dropped, so only the message-detail validation runs.
        var result = await ValidateDataModel(id, model, isForImport ? null : databaseColumns, cancellationToken);
        if (result.HasError)
        {
            // Only the message keys are sent to telemetry, joined by commas.
            _telemetryService.TrackDataModelEditError(string.Join(",", result.Messages.Select(m => m.Key)));
        }

        return result;
    }

    public async Task<DataModelDto?> CreateNewDataModel(AppId id, StageType stageType, CancellationToken cancellationToken)
    {
        // Unlike the other methods, this uses the caller's stage type rather than Dev.
        var appJson = await _applicationModelProviderService.GetAppModelJsonForNewIngestionAsync(id, stageType, cancellationToken);

        return CreateDataModelFromApp(appJson);
    }

    public async Task<DataModelChangedDto> DataModelChanged(AppId id, CancellationToken cancellationToken)
    {
        var appJson = await _applicationModelProviderService.GetAppModelJsonForNewIngestionAsync(
            id,
            StageType.Dev,
            cancellationToken
        );

        var appModel = AppModelDto.FromJson(appJson);
        var stage = await _stageRepository.GetAsync(id, StageType.Dev, cancellationToken);
        var qmDetails = stage.SuccessfulIngestion?.GetIngestionDetails().MaterializationDetails;
        // UserDataModelForApp throws BadProcessAppModelException when the Dev stage has no
        // successful ingestion, so this method fails instead of reporting a change.
        var modelChanged = appModel.ApplyDataModelToApp(UserDataModelForApp(stage, appModel), qmDetails);
        var missingFields = MissingFields(appModel, qmDetails);
        // Reports a change if applying the data model altered the app or any column is missing;
        // the map carries only the column names per table.
        return new DataModelChangedDto(
            modelChanged || missingFields.Count > 0,
            missingFields.ToDictionary(
                pair => pair.Key,
                pair => pair.Value.Select(columDto => columDto.Column.Value).ToList()
            )
        );
    }

    public async Task<DataModelApplyDto> ApplyAndSaveCurrentDataModel(
        AppId id,
        PrincipalId user,
        CancellationToken cancellationToken
    )
    {
        var appJson = await _applicationModelProviderService.GetAppModelJsonForNewIngestionAsync(
            id,
            StageType.Dev,
            cancellationToken
        );

        var appModel = AppModelDto.FromJson(appJson);
        var stage = await _stageRepository.GetAsync(id, StageType.Dev, cancellationToken);
        var qmDetails = stage.SuccessfulIngestion?.GetIngestionDetails().MaterializationDetails;
        var newFields = ApplyCurrentDataModel(appModel, qmDetails, UserDataModelForApp(stage, appModel));
        // The whole serialized app is stored as a single edit of kind "application".
        var edit = new ProcessAppEdit(
            id,
            user,
            "application",
            AppSerialization.SerializeApp(appModel)
        );

        // The edit is appended on top of the current version, and Single expects exactly one
        // resulting version for the one edit, throwing otherwise.
        var latestversion = await _processAppEditRepository.GetCurrentVersion(id, cancellationToken);
        var versions = await _processAppEditRepository.AppendEditsAsync(TenantId.Empty, latestversion, new List<ProcessAppEdit> { edit }, cancellationToken);

        return new DataModelApplyDto(
            appModel,
            versions.Single(),
            newFields.ToDictionary(
                pair => pair.Key,
                pair => pair.Value.Select(columDto => columDto.Column.Value).ToList()
            )
        );
    }

    public async Task<DatabaseColumnsDto> QueryDbtDatabaseColumns(
        IReadOnlyCollection<string> tables,
        string outputSchema,
        CancellationToken cancellationToken)
    {
        // Describes the columns of each requested table inside outputSchema with one warehouse
        // query.
        var fieldInfo = await _queryExecutor.QueryWarehouseAsync<DescribeColumns.ColumnInfo>(
            new DescribeColumns(tables.Select(table => new SchemaLevelResource(outputSchema, table)).ToList()),
            cancellationToken);
        // Columns are grouped by table name, and each gets a field id generated from its table and
        // column name and a parsed data type. A requested table that returns no columns gets no
        // key.
        return new DatabaseColumnsDto(
            fieldInfo
                .GroupBy(
                    f => f.TableName,
                    f => new DatabaseColumnDto(
                        f.ColumnName,
                        f.TableName.GenerateAppJsonFieldId(f.ColumnName),
                        ColumnDataTypeParser.Parse(f.DataType)))
                .ToDictionary(g => g.Key, g =>
                {
                    // Copies the grouping into a list so it can be stored as a read-only
                    // collection.
                    var result = new List<DatabaseColumnDto>();
                    result.AddRange(g);
                    return (IReadOnlyCollection<DatabaseColumnDto>)result;
                }));
    }

    private static DataModelDto? UserDataModelForApp(Stage stage, AppModelDto appDto)
    {
        if (stage.SuccessfulIngestion == null)
        {
            throw new BadProcessAppModelException(ErrorMessageKeys.InvalidOrNoIngestion);
        }
        // Returns the data model the ingestion used, without event tables that the app lacks, or
        // null when the ingestion used no user data model.
        return stage.SuccessfulIngestion.UsedUserDatamodelJson?.Model is { } model ? RemoveEventInputTables(model, appDto) : null;
    }
}
