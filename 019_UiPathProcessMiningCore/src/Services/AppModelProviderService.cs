/*
 * Finds the stored app JSON for an ingestion or for a new ingestion, and builds a validated
 * AppModel from an app DTO. The two JSON methods first settle on an edit version, either the one
 * recorded on the ingestion or the latest one for a stage. They then read that edit row through
 * GetAppModelJsonFromEditVersion. FromDto migrates and checks the DTO, then builds the model in a
 * fixed order: tables, then processes, then automations, tag and due-date accessors, table graph,
 * optimizations and rule filters. Later steps read what earlier steps added to the model.
 */
using Microsoft.EntityFrameworkCore;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.Optimizations;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Extensions;
using UiPath.ProcessMining.Core.Filters;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Repositories.ProcessAppEdits;
using UiPath.ProcessMining.Core.Repositories.ProcessAppPublishHistory;
using UiPath.ProcessMining.Core.Services.DataModel;
using UiPath.ProcessMining.Core.Services.Query.Construction;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;
using UiPath.ProcessMining.Core.Utils;

namespace UiPath.ProcessMining.Core.Services;

public class AppModelProviderService : IAppModelProviderService
{
    private readonly MetadataDbContext dbContext;
    private readonly IProcessAppEditRepository processAppEditRepository;
    private readonly IProcessAppPublishHistoryRepository processAppPublishHistoryRepository;
    private readonly AppJsonMigration.IAppJsonMigrator appJsonMigrator;

    public AppModelProviderService(MetadataDbContext dbContext, IProcessAppEditRepository processAppEditRepository, IProcessAppPublishHistoryRepository processAppPublishHistoryRepository, AppJsonMigration.IAppJsonMigrator appJsonMigrator)
    {
        this.dbContext = dbContext;
        this.processAppEditRepository = processAppEditRepository;
        this.processAppPublishHistoryRepository = processAppPublishHistoryRepository;
        this.appJsonMigrator = appJsonMigrator;
    }

    public async Task<string> GetAppModelJsonForIngestion(AppId appId, IngestionId ingestionId, CancellationToken cancellationToken)
    {
        // The edit version stored on the ingestion is used rather than the app's current edit, so
        // the JSON matches what that ingestion was run with.
        var ingestion = await dbContext.Ingestions.FirstOrDefaultAsync(i => i.Id == ingestionId, cancellationToken);
        if (ingestion == null)
        {
            throw new BadProcessAppModelException(ErrorMessageKeys.InvalidOrNoIngestion);
        }

        return await GetAppModelJsonFromEditVersion(appId, ingestion.EditVersion, cancellationToken);
    }

    public async Task<string> GetAppModelJsonForNewIngestionAsync(AppId appId, StageType stageType, CancellationToken cancellationToken)
    {
        var editVersion = await GetLatestEditForNewIngestionAsync(appId, stageType, cancellationToken);
        return await GetAppModelJsonFromEditVersion(appId, editVersion, cancellationToken);
    }

    public async Task<EditVersion> GetLatestEditForNewIngestionAsync(AppId appId, StageType stageType, CancellationToken cancellationToken)
    {
        // The Stages query runs only for the Published stage, because the && short-circuits on any
        // other stage type.
        var shouldUseStagePublications = stageType == StageType.Published &&
                                         await dbContext.Stages.AnyAsync(s =>
                                             s.AppId == appId && s.StageType == StageType.Published,
                                             cancellationToken);

        // Dev uses the current edit version. Published with no Published stage rows must have a
        // publish, or it throws. Every other case uses the latest publish version, or
        // EditVersion.Empty when there is no publish.
        return stageType switch
        {
            StageType.Dev => await processAppEditRepository.GetCurrentVersion(appId, cancellationToken),
            StageType.Published when !shouldUseStagePublications => (await processAppPublishHistoryRepository.GetLatestPublish(appId, cancellationToken)) switch {
                                       null => throw new BadRequestException(ErrorMessageKeys.PublishDoesNotExist, new Dictionary<string, string> { { "appId", appId.ToString() } }),
                                       { Version: var v} => v
                                   },
            _ => (await processAppPublishHistoryRepository.GetLatestPublish(appId, cancellationToken))?.Version ?? EditVersion.Empty
        };
    }

    /// <param name="internalPmtFieldsOptional">
    /// When true, internal PMT calculated fields in the app JSON are treated as optional
    /// instead of required.
    /// </param>
    public AppModel FromDto(AppModelDto app, AppModelDetails details, bool internalPmtFieldsOptional = false)
    {
        // The data model is chosen in this order: the materialization details' model, then the
        // user data model, then one built from the app. A null result from Migrate keeps the
        // original DTO.
        var migratedApp = AppModelDto.Migrate(app,
            details.MaterializationDetails.DataModel ?? details.UserDataModelDto ?? app.CreateDataModel(),
            appJsonMigrator);
        if (migratedApp is not null) app = migratedApp;

        foreach (var t in app.Data.Tables)
        {
            foreach (var f in t.Fields) f.CheckNonInternalIdentifiers();
        }

        // The same precedence is worked out again after migration, so a fallback CreateDataModel
        // runs on the migrated app.
        var dataModelDto = details.MaterializationDetails.DataModel ?? details.UserDataModelDto ?? app.CreateDataModel();

        // Fields that DataModelService reports as missing from the materialization are dropped
        // from the app before any tables are built.
        app.RemoveRedundantFields(DataModelService.MissingFields(app, details.MaterializationDetails));

        // Processes come from the data model when it has any, copied into a new list. Otherwise
        // they come from the app. They are taken before ApplyDataModelToApp runs.
        IList<IProcessDto> processesToFill = dataModelDto.Processes is { Count: > 0 } ? [..dataModelDto.Processes] : app.GetProcesses();

        app.ApplyDataModelToApp(dataModelDto, details.MaterializationDetails);

        var model = new AppModel
        {
            SchemaVersion = app.SchemaVersion,
            SupportsMultiProcess = processesToFill is not [ProcessDto],
            DataModel = dataModelDto,
            IngestionVersion = details.MaterializationDetails.GetIngestionVersion(),
        };

        // A multi-process model with a known ingestion version needs that version to include V8x5.
        // A null ingestion version skips this check, so an empty process list can still reach the
        // MissingProcesses check.
        if (model.SupportsMultiProcess && details.MaterializationDetails.IngestionVersion != null && !details.MaterializationDetails.IncludesIngestionVersion(IngestionVersions.V8x5))
        {
            throw new BadProcessAppModelException(ErrorMessageKeys.InvalidOrNoIngestion);
        }
        var resolver = model.Resolver;

        model.Metrics.AddRange(app.Data.Metrics);

        var tables = app.Data.Tables.ToHashSet();

        // A reference field is missing when no field in any table has the id it points to. Only
        // the first missing id is reported.
        var missingReferences = tables.SelectMany(t => t.Fields.Where(f => f.DataKind == DataKind.Reference).OfType<ReferenceFieldDto>())
                                      .Where(rf => !tables.Any(a => a.Fields.Any(f => f.Id == rf.Reference)))
                                      .ToList();
        if (missingReferences.Count != 0)
            throw new ProcessAppModelFieldNotFoundException(new Dictionary<string, string> { ["id"] = missingReferences.First().Reference!.Value });

        // Extra materialized fields are grouped by table id. Only tables the app does not already
        // have become new TableDto entries, built from the id passed twice. Extra fields whose
        // table id matches an app table are not added here.
        var extraTables = details.MaterializationDetails.GetExtraFields()
                                 .Select(f => f.Table)
                                 .ToHashSet()
                                 .Except(tables.Select(t => t.Id))
                                 .Select(t => new TableDto(t, t, details.MaterializationDetails.GetExtraFields()
                                                           .Where(f => f.Table == t)
                                                           .Select(f => f.Field)
                                                           .ToList<FieldDto>()))
                                 .ToList();

        tables = tables.Union(extraTables).ToHashSet();

        var multiProcessTables = processesToFill.OfType<ProcessV2Dto>().Select(p => new MultiProcessTables(p.Id)).ToList();

        // These names go to CreateTablesFromDtos. They are the data-model table names, the
        // ProcessDto transition tables (null names are dropped by OfType<string>), the event-log
        // table of each V2 process, and the ids of the extra tables.
        var existingTableNames = dataModelDto.Tables.Select(t => t.Name)
                                             .Union(processesToFill.OfType<ProcessDto>().Select(p => p.Transitions?.Table).OfType<string>())
                                             .Union(multiProcessTables.Select(p => p.EventLogTableName))
                                             .Union(extraTables.Select(t => t.Id))
                                             .ToHashSet();

        foreach (var table in tables.CreateTablesFromDtos(details, existingTableNames, multiProcessTables))
            model.AddTable(table);

        // This check comes after tables are added but before any process is built, so a model with
        // tables and no processes is rejected.
        if (processesToFill.Count == 0)
        {
            throw new BadProcessAppModelException(ErrorMessageKeys.MissingProcesses);
        }

        // Each process is built against tables that are already registered. FillInProcess copies
        // table fields into model.Fields after each one.
        foreach (var process in processesToFill)
            FillInProcess(model, process, internalPmtFieldsOptional);

        // Automations are checked only after every process has been filled in.
        app.Data.Automations.Validate(resolver.TryGetField);

        model.GetTags = TagsAccessorFactory.Create(processesToFill, model);
        model.GetDueDates = DueDatesAccessorFactory.Create(processesToFill, model);

        model.TableGraph = new TableGraph(model.Tables.Values.ToHashSet());

        // Hints from the materialization details replace the app's own hints. When the ingestion
        // version lacks V2x2, a ReplaceCountDistinctWithSum hint is dropped if its replacement
        // table is the edge table of any process.
        model.Optimizations.AddRange(
            (details.MaterializationDetails.OptimizationHints ?? app.OptimizationHints)
            .Select(o => o.ToModel(model))
            .Where(o => details.MaterializationDetails.IncludesIngestionVersion(IngestionVersions.V2x2)
                        || o is not OptimizationReplaceCountDistinctWithSum s
                           || !model.Processes.Select(p => p.EdgeTable).Contains(s.ReplacementArgument.Table)));

        // Add default special cardinality optimizations
        model.Optimizations.Add(new OptimizationReplaceCountDistinctPrimaryKeyToForeignKey());
        // These two default optimizations are added after the hints, whatever hints exist.
        model.Optimizations.Add(new OptimizationReplaceCountDistinctWithCount());

        if (!details.SetOfRules.IsEmpty)
        {
            // Each rule item turns its filters into model filters through GetRbacRowsField, which
            // throws on any field that breaks its checks. Items with no filters are skipped.
            var ruleFilters = details.SetOfRules.Items
                                     .Select(i => new
                                     {
                                         Filters = i.Filters
                                                    .Select(r => r.AsFilter(f => GetRbacRowsField(model, f))).ToArray()
                                     }).Where(p => p.Filters.Length > 0);
            // All filters across all items must target exactly one table. No filters at all gives
            // a count of 0 and also throws.
            if (ruleFilters.SelectMany(p => p.Filters).GroupBy(f => f.Table).Count() != 1)
                throw new BadAppRulesException(ErrorMessageKeys.OnlySignleObjectTableSupported);

            // Items are combined with OR. Each item's filters are grouped under the table of its
            // first filter, which the check above makes the same for all.
            model.CombinedRuleFilters =
                new CombineOrFilter(
                    ruleFilters
                        .Select(p => new TableWithFilter(p.Filters[0].Table, p.Filters, false))
                        .ToArray(), false);
        }

        return model;
    }


    /// <summary>
    /// Resolves a rule field and requires four things in turn. It must exist in the model, its
    /// table must be in the data model, that table must be an object table, and the field must be a
    /// ColumnField.
    /// </summary>
    private static IField GetRbacRowsField(AppModel app, FieldId id)
    {
        if (!app.TryGetField(id, out var field)) throw new ProcessAppModelFieldNotFoundForRbacException(id.Value);
        if (app.DataModel?.ContainsTable(field.Table, app.Resolver) != true) throw new BadRequestException(ErrorMessageKeys.SetOfRulesFieldsTableNotInDataModel, ("field", field.Id.Value), ("table", field.Table.Id));
        if (!app.IsObjectTable(field.Table)) throw new BadRequestException(ErrorMessageKeys.SetOfRulesOnlyCasesTableSupported);
        if (field is not ColumnField) throw new BadRequestException(ErrorMessageKeys.SetOfRulesFieldNotAllowed);
        return field;
    }

    /// <summary>
    /// Converts the DTO with the model's resolver, validates it, and adds it to the model. It then
    /// registers every table field in model.Fields. TryAdd keeps the first field seen for an id, so
    /// repeat calls for later processes only add new ids.
    /// </summary>
    private static void FillInProcess(AppModel app, IProcessDto processDto, bool internalPmtFieldsOptional)
    {
        var process = processDto.FromDto(app.Resolver, internalPmtFieldsOptional);
        ValidateProcess(process);
        app.Processes.Add(process);

        foreach (var t in app.Tables.Values)
        {
            foreach ((FieldId fieldId, IField field) in t.Fields)
            {
                app.Fields.TryAdd(fieldId, field);
            }
        }
    }

    /// <summary>
    /// Type rules come first. Automated must be Boolean and EventCost must be Currency. VariationId
    /// must be Numeric unless the miner is DirectlyFollows. Unset fields pass all three rules.
    /// </summary>
    private static void ValidateProcess(ProcessDefinition process)
    {
        if (process.EventLog.Automated is { DataKind: var kind } && kind != DataKind.Boolean)
            throw new BadProcessAppModelException(ErrorMessageKeys.AutomatedFieldNotBoolean, ("field", process.EventLog.Automated.Id.Value));
        if (process.EventLog.EventCost is { DataKind: var kind2 } && kind2 != DataKind.Currency)
            throw new BadProcessAppModelException(ErrorMessageKeys.EventCostFieldNotCurrency, ("field", process.EventLog.EventCost.Id.Value));
        if (process.Miner != MinerType.DirectlyFollows && process.Cases.VariationId is { DataKind: not DataKind.Numeric })
        {
            throw new BadProcessAppModelException(ErrorMessageKeys.NumericVariationIdRequired, ("miner", process.Miner.ToString()));
        }
        var eventTable = process.EventLog.EventLogTable;

        // ensure all ids reference fields from the event log table
        CheckIdsForEventLog(process.EventLog.EventId);
        CheckIdsForEventLog(process.EventLog.CaseId);
        CheckIdsForEventLog(process.EventLog.Activity);
        CheckIdsForEventLog(process.EventLog.Order);
        CheckIdsForEventLog(process.EventLog.Start);
        CheckIdsForEventLog(process.EventLog.End);
        CheckIdsForEventLog(process.EventLog.User);
        CheckIdsForEventLog(process.EventLog.EventCost);
        CheckIdsForEventLog(process.EventLog.Automated);
        CheckIdsForEventLog(process.EventLog.CaseSequenceIndex);
        CheckIdsForEventLog(process.EventLog.PtsJobId);
        CheckIdsForEventLog(process.EventLog.ActionCenterTaskId);
        CheckIdsForEventLog(process.EventLog.NodeId);
        CheckIdsForEventLog(process.EventLog.NodeType);
        CheckIdsForEventLog(process.EventLog.ProcessingTime);
        CheckIdsForEventLog(process.EventLog.ThroughputTime);
        CheckIdsForEventLog(process.EventLog.CycleTime);
        CheckIdsForEventLog(process.EventLog.EventState);
        CheckIdsForEventLog(process.EventLog.MinedEventId);

        // Captures eventTable from the enclosing method. A null field is allowed, so only fields
        // that are set must belong to the event log table.
        void CheckIdsForEventLog(IField? field)
        {
            if (field is not null && field.Table != eventTable)
                throw new BadProcessAppModelException(ErrorMessageKeys.FieldNotInTable, ("id", field.Id.Value), ("table", eventTable.Id));
        }
    }

    /// <summary>
    /// Only an edit row of type "application" returns its data. A missing row gives a null Type and
    /// falls into the same BadRequestException as other edit types.
    /// </summary>
    private async Task<string> GetAppModelJsonFromEditVersion(AppId appId, EditVersion editVersion, CancellationToken cancellationToken)
    {
        var edit = await dbContext.ProcessAppEdits.FirstOrDefaultAsync(e => e.AppId == appId && e.EditVersion == editVersion, cancellationToken);

        return edit?.Type switch
        {
            "application" => edit!.Data,
            _ => throw new BadRequestException(ErrorMessageKeys.NonAppTypeEditsNotSupportedAnymore)
        };
    }
}
