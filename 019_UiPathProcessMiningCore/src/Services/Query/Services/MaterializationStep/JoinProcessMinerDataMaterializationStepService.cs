/*
 * Turns process-mining output into warehouse objects and records them in the materialization
 * details. Execute builds an AppModel and groups its processes by shared cases table.
 * CreateProcessGroups then registers per-process table models for mined nodes, cases, events and
 * transitions in that same AppModel. AddMinedColumns replaces, per group, a cases view that joins
 * the app cases table to each mined cases table, and per process an event log view, a transitions
 * view and an indirectly-follows table. The FieldMapping records built by the query builders pair
 * each mined column with its target app field, and they drive both the SELECT lists and the
 * returned TableFqns, ExistingFields, DatabaseColumns and ExtraFields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Services.MessageReporting;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;
using UiPath.ProcessMining.Core.Services.Query.Services.TableInformation;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

public partial class JoinProcessMinerDataMaterializationStepService : IMaterializationStepService
{
    /// <summary>
    /// Runs warehouse reads (the maximum event id and column descriptions) and the admin commands
    /// that replace views and tables. It is also handed to JoinProcessMinerUtils.CreateTableModel
    /// when table models are built.
    /// </summary>
    private readonly IQueryExecutor queryExecutor;
    private readonly IAppModelProviderService appModelProviderService;
    private readonly ITableInformationService tableInformationService;
    /// <summary>
    /// Receives progress information and the warnings about tables or columns that will be
    /// replaced.
    /// </summary>
    private readonly IMessageReportingService messages;

    public JoinProcessMinerDataMaterializationStepService(IQueryExecutor queryExecutor, IAppModelProviderService appModelProviderService, ITableInformationService tableInformationService, IMessageReportingService messages)
    {
        this.queryExecutor = queryExecutor;
        this.appModelProviderService = appModelProviderService;
        this.tableInformationService = tableInformationService;
        this.messages = messages;
    }

    /// <summary>
    /// A model without multi-process support is materialized from its first group only, with
    /// isV2Model false and no user data model. A multi-process model runs every group with
    /// isV2Model true and feeds the details accumulated so far into the next group. If the
    /// application has no processes there are no groups, and First throws on the single-process
    /// path.
    /// </summary>
    public async Task<MaterializationDetailsDto> Execute(IMaterializationContext context, CancellationToken cancellationToken)
    {
        // The AppModel built here is the one that later AddTable calls extend with the mined table
        // models, so those tables are part of it for the rest of this run.
        AppModel application = appModelProviderService.FromDto(context.AppModelDto, new AppModelDetails(context.QmDetailsDto), true);
        // Two or more processes are rejected unless the model supports multiple processes, so the
        // single-process path below deals with one group at most.
        if (!application.SupportsMultiProcess && application.Processes.Count > 1)
            throw new InvalidOperationException("Application of V1 model can contain only one process");
        // All mined table models are registered before any view is created, because the query
        // builders look up mined columns in these Table objects.
        IReadOnlyCollection<ProcessGroup> processGroups = await CreateProcessGroups(application, cancellationToken);
        // The single-process path returns the result of its one group directly, without merging.
        if (!application.SupportsMultiProcess)
            return await AddMinedColumns(application, processGroups.First(), context.QmDetailsDto, false, cancellationToken: cancellationToken);
    
        // Accumulator: each group receives the details merged so far, and its result is merged
        // back into them with Merge.
        MaterializationDetailsDto qmDetails = context.QmDetailsDto;
        foreach (var processGroup in processGroups)
        {
            MaterializationDetailsDto newQmDetails = await AddMinedColumns(application, processGroup, qmDetails, true, context.UserDataModel, cancellationToken);
            qmDetails = qmDetails.Merge(newQmDetails);
        }
        return qmDetails;
    }

    /// <summary>
    /// Builds the event-log view statement. Mined events are inner-joined to mined nodes; in the
    /// multi-process case they are first inner-joined to mined cases. The app event log is
    /// right-outer-joined onto that result. Every mined event row therefore survives, and app event
    /// columns are filled only where NODE_TYPE is 0 and EVENT_ID equals the app event id. The
    /// returned list holds the mappings, not the passed-through app columns.
    /// </summary>
    private static (IList<FieldMapping> cols, IStatement stmt) GetCreateEventLogTableQuery(IProcessDefinition process, Table minedNodesTable, Table minedEventsTable, Table minedCasesTable, long maxEventId, bool isV2Model, DataModelDto? userDataModel)
    {
        // Joining mined cases here makes the mined VARIATION_ID selectable from the event log in
        // the multi-process case. The single-process case reads mined events alone.
        ITableSource minedEvents = isV2Model
            ? new TableSourceJoin(
                Lhs: new TableName(minedEventsTable.Fqn),
                Rhs: new TableName(minedCasesTable.Fqn),
                JoinType: JoinType.Inner,
                Condition: new BooleanOperatorEqual(
                    new ColumnReference($"{minedEventsTable.Fqn}.CASE_ID"),
                    new ColumnReference($"{minedCasesTable.Fqn}.CASE_ID")))
            : new TableName(minedEventsTable.Fqn);

        // FROM MINED_EVENTS JOIN MINED_NODES
        ITableSource eventsWithNodesJoin = new TableSourceJoin(
            Lhs: minedEvents,
            Rhs: new TableName(minedNodesTable.Fqn),
            JoinType: JoinType.Inner,
            Condition: new BooleanOperatorEqual(
                new ColumnReference($"{minedEventsTable.Fqn}.NODE_ID"),
                new ColumnReference($"{minedNodesTable.Fqn}.NODE_ID")));

        // LEFT JOIN EVENT_LOG
        ITableSource fromJoin = new TableSourceJoin(
            Lhs: new TableName(process.EventLog.EventLogTable.Fqn),
            Rhs: eventsWithNodesJoin,
            JoinType: JoinType.RightOuter,
            Condition: new AndNode([new BooleanOperatorEqual(new ColumnReference($"{minedNodesTable.Fqn}.NODE_TYPE"), new ConstantInteger(0)), new BooleanOperatorEqual(new ColumnReference($"{minedEventsTable.Fqn}.EVENT_ID"), NonNullFields.ColumnReferenceOrConstantNull(process.EventLog.EventId))])
        );

        // SELECT fields from joined tables
        IEnumerable<FieldMapping> additionalFields = new[]
        {
            CreateFieldMapping(minedCasesTable, minedCasesTable.Id, new(ColumnKnownNames.VariationId), process.EventLog.VariationId, process.EventLog.EventLogTable, DataKind.Numeric)
        }.OfType<FieldMapping>().Where(_ => isV2Model);

        // CreateFieldMapping returns null when the app has no such field and the mined table lacks
        // the column; OfType drops those nulls. DistinctBy keeps the first mapping for each app
        // column. The app event id column is removed because it is selected separately below with
        // a fallback. Union appends the variation mapping, which is present only for multi-process
        // models.
        List<FieldMapping> fields = new[]
        {
            CreateFieldMapping(minedNodesTable, minedNodesTable.Id, new(ColumnKnownNames.Activity), process.EventLog.Activity, process.EventLog.EventLogTable, DataKind.Nominal),
            CreateFieldMapping(minedNodesTable, minedEventsTable.Id, new(ColumnKnownNames.NodeType), process.EventLog.NodeType, process.EventLog.EventLogTable, DataKind.Numeric),
            CreateFieldMapping(minedNodesTable, minedEventsTable.Id, new(ColumnKnownNames.NodeId), process.EventLog.NodeId, process.EventLog.EventLogTable, DataKind.Numeric),
            CreateFieldMapping(minedEventsTable, minedEventsTable.Id, new(ColumnKnownNames.CaseId), process.EventLog.CaseId, process.EventLog.EventLogTable, DataKind.Numeric),
            CreateFieldMapping(minedEventsTable, minedEventsTable.Id, new(ColumnKnownNames.ThroughputTime), process.EventLog.ThroughputTime, process.EventLog.EventLogTable, DataKind.Duration, isProcessField: isV2Model, displayName: "Throughput_time"),
            CreateFieldMapping(minedEventsTable, minedEventsTable.Id, new(ColumnKnownNames.EventStart), process.EventLog.Start, process.EventLog.EventLogTable, DataKind.Timestamp),
            CreateFieldMapping(minedEventsTable, minedEventsTable.Id, new(ColumnKnownNames.EventEnd), process.EventLog.End, process.EventLog.EventLogTable, DataKind.Timestamp),
            CreateFieldMapping(minedEventsTable, minedEventsTable.Id, new(ColumnKnownNames.CycleTime), process.EventLog.CycleTime, process.EventLog.EventLogTable, DataKind.Duration, isProcessField: isV2Model, displayName: "Cycle_time"),
            CreateFieldMapping(minedEventsTable, minedEventsTable.Id, new(ColumnKnownNames.CaseSequenceIndex), process.EventLog.CaseSequenceIndex, process.EventLog.EventLogTable, DataKind.Numeric),
            CreateFieldMapping(minedEventsTable, minedEventsTable.Id, new(ColumnKnownNames.IndirectlyFollowsLeftIndex), null, process.EventLog.EventLogTable, DataKind.Numeric),
            CreateFieldMapping(minedEventsTable, minedEventsTable.Id, new(ColumnKnownNames.IndirectlyFollowsRightIndex), null, process.EventLog.EventLogTable, DataKind.Numeric),
            CreateFieldMapping(minedEventsTable, minedEventsTable.Id, new(ColumnKnownNames.MinedEventId), null, process.EventLog.EventLogTable, DataKind.Numeric),
            CreateFieldMapping(minedNodesTable, minedNodesTable.Id, new(ColumnKnownNames.ParentNodeId), null, process.EventLog.EventLogTable, DataKind.Numeric),
            CreateFieldMapping(minedEventsTable, minedEventsTable.Id, new(ColumnKnownNames.IsMicro), null, process.EventLog.EventLogTable, DataKind.Boolean),
            CreateFieldMapping(minedEventsTable, minedEventsTable.Id, new(ColumnKnownNames.ModelOnly), null, process.EventLog.EventLogTable, DataKind.Boolean)
        }.OfType<FieldMapping>().DistinctBy(f => f.AppField.Column).Where(f => f.AppField.Column != process.EventLog.EventId!.Column).Union(additionalFields).ToList();

        // EVENT_CONFORMANCE is mapped only when the mined events table reports it as existing.
        // Because no app field is passed, the result is either a new field (IsFromAppJson false)
        // or null.
        if (minedEventsTable.Fields.Any(f => f.Value is { Display: "EVENT_CONFORMANCE", Exists: true }))
        {
            FieldMapping? field = CreateFieldMapping(minedEventsTable, minedEventsTable.Id, new(ColumnKnownNames.EventConformance), null, process.EventLog.EventLogTable, DataKind.Numeric);
            if (field is not null)
                fields.Add(field);
        }

        // The event id column is COALESCE(app event id, maxEventId + 1 + MINED_EVENT_ID), so rows
        // without a matching app event get ids above every existing one. For example, with
        // maxEventId 1000 and MINED_EVENT_ID 5, the row gets 1006.
        var pickColumns = fields.Select(c => c.ColumnExpression).Concat([
            new ColumnExpression(
                new Coalesce(
                    NonNullFields.ColumnReferenceOrConstantNull(process.EventLog.EventId),
                    new Addition(new ConstantInteger(maxEventId + 1), new ColumnReference($"{minedEventsTable.Fqn}.MINED_EVENT_ID"))
                ),
                new(process.EventLog.EventId.Column)
            ),
        ]).ToList();

        // This case applies when the user data model names an original case id column that differs
        // from the event-log case id column. The view then reads the event-log column named
        // tableId__column, aliases it back to the original column name, and records an Ordinal
        // mapping for it. Its new id is the event log's existing field id for that column, or the
        // process PMT id when the event log has none.
        ColumnField? originalCaseId = userDataModel.GetOriginalCaseId(process.Cases.CaseTable);
        if (originalCaseId is not null && originalCaseId.Column != process.EventLog.CaseId?.Column)
        {
            pickColumns.Add(new ColumnExpression(
                new ColumnReference($"{process.EventLog.EventLogTable.Fqn}.{originalCaseId.Table.Id}__{originalCaseId.Column}"),
                new(originalCaseId.Column)));

            fields.Add(new(originalCaseId,
                new(
                    originalCaseId.Id,
                    originalCaseId.Column,
                    DataKind.Ordinal,
                    process.EventLog.EventLogTable.Fqn,
                    process.EventLog.EventLogTable.Id,
                    null,
                    null
                ),
                false,
                process.EventLog.EventLogTable.GetFieldByColumn(originalCaseId.Column)?.Id
                    ?? JoinProcessMinerUtils.GetProcessPmtFieldId(originalCaseId.Table.Fqn, originalCaseId.Column))
            );
        }

        // The remaining app event-log columns pass through under their own names. Only columns
        // that exist qualify, and they must not already be produced by a mapping, must not be the
        // event id (already selected) and must not be reference fields. DistinctBy keeps one per
        // column name.
        var appColumns = process.EventLog.EventLogTable.ColumnFields.Values
            .Where(eventField => eventField.Exists
                && !fields.Exists(pmtField => pmtField.AppField.Column == eventField.Column)
                && eventField != process.EventLog.EventId
                && eventField is not ReferenceField)
            .DistinctBy(f => f.Column).ToList();

        pickColumns.AddRange(appColumns.Select(f => new ColumnExpression(NonNullFields.ColumnReferenceOrConstantNull(f), new(f.Column))));

        // The view is named after InternalName of the event-log table id and replaces any existing
        // object of that name.
        CreateOrReplaceViewFromQuery createEventLogQuery = new(
            TableName: new TableName(InternalName(process.EventLog.EventLogTable.Id)),
            Definition: new SelectClause(
                columns: pickColumns,
                from: new From(fromJoin)
            ),
            Replace: ReplaceMode.Replace
        );

        // Only the mappings are returned; the pass-through app columns are selected but not
        // listed.
        return (fields, createEventLogQuery);
    }

    /// <summary>
    /// Builds the cases view from the app cases table joined to every mined cases table of the
    /// group. The mapped mined columns of all processes are selected first, then each existing app
    /// case column that no mapping produces.
    /// </summary>
    private static (IList<FieldMapping> cols, IStatement stmt) GetCreateCasesTableQuery(ProcessGroup processGroup, bool isV2Model)
    {
        var join = GetCasesJoin(processGroup, isV2Model);

        // In the multi-process case every mapping carries an alias prefixed with the process id,
        // so two processes sharing one cases table produce distinct columns. For a process with Id
        // P1, the variation column is aliased P1__ followed by the variation column name.
        var fields = processGroup.Processes.SelectMany(p => GetCasesFields(p.Process, p.MinedCasesTable, isV2Model)).ToList();
        List<ColumnExpression> pickColumns = fields.Select(c => c.ColumnExpression).ToList();

        IEnumerable<ColumnExpression> appColumns = processGroup.Cases.CaseTable.ColumnFields.Values
            .Where(casesField => casesField.Exists && !fields.Exists(pmtField => pmtField.AppField.Column == casesField.Column))
            .Select(f => new ColumnExpression(NonNullFields.ColumnReferenceOrConstantNull(f), new(f.Column))).Distinct();

        pickColumns.AddRange(appColumns);

        var createCasesQuery = new CreateOrReplaceViewFromQuery(
            TableName: new TableName(InternalName(processGroup.Cases.CaseTable.Id)),
            Definition: new SelectClause(
                columns: pickColumns,
                from: new From(join)
            ),
            Replace: ReplaceMode.Replace
        );

        return (fields, createCasesQuery);
    }

    /// <summary>
    /// Maps one process's mined case columns, with display names prefixed by the process display
    /// name. Only multi-process models mark these as process fields and alias them. A column
    /// removed from the mined cases table, such as the conforming flag for the directly-follows
    /// miner, yields null and is dropped. GroupBy then keeps the first mapping per app column.
    /// </summary>
    private static IEnumerable<FieldMapping> GetCasesFields(IProcessDefinition process, Table minedCasesTable, bool isV2Model)
    {
        return new[]
        {
            CreateFieldMapping(minedCasesTable, minedCasesTable.Id, new(ColumnKnownNames.VariationId), process.Cases.VariationId, process.Cases.CaseTable, DataKind.Numeric, isProcessField: isV2Model, displayName: $"{process.Display}_variant", aliasGetter: columnId => isV2Model ? new($"{process.Id}__{columnId}") : null),

            CreateFieldMapping(minedCasesTable, minedCasesTable.Id, new(ColumnKnownNames.CaseStart), process.Cases.Start, process.Cases.CaseTable, DataKind.Timestamp, isProcessField: isV2Model, displayName: $"{process.Display}_start", aliasGetter: columnId => isV2Model ? new($"{process.Id}__{columnId}") : null),
            CreateFieldMapping(minedCasesTable, minedCasesTable.Id, new(ColumnKnownNames.CaseEnd), process.Cases.End, process.Cases.CaseTable, DataKind.Timestamp, isProcessField: isV2Model, displayName: $"{process.Display}_end", aliasGetter: columnId => isV2Model ? new($"{process.Id}__{columnId}") : null),
            CreateFieldMapping(minedCasesTable, minedCasesTable.Id, new(ColumnKnownNames.CaseThroughputTime), process.Cases.ThroughputTime, process.Cases.CaseTable, DataKind.Duration, isProcessField: isV2Model, displayName: $"{process.Display}_throughput_time", aliasGetter: columnId => isV2Model ? new($"{process.Id}__{columnId}") : null),
            CreateFieldMapping(minedCasesTable, minedCasesTable.Id, new(ColumnKnownNames.CaseCycleTime), null, process.Cases.CaseTable, DataKind.Numeric, isProcessField: isV2Model, displayName: $"{process.Display}_cycle_time", aliasGetter: columnId => isV2Model ? new($"{process.Id}__{columnId}") : null),
            CreateFieldMapping(minedCasesTable, minedCasesTable.Id, new(ColumnKnownNames.CaseWaitingTime), null, process.Cases.CaseTable, DataKind.Numeric, isProcessField: isV2Model, displayName: $"{process.Display}_waiting_time", aliasGetter: columnId => isV2Model ? new($"{process.Id}__{columnId}") : null),
            CreateFieldMapping(minedCasesTable, minedCasesTable.Id, new(ColumnKnownNames.CaseConforming), null, process.Cases.CaseTable, DataKind.Boolean, aliasGetter: columnId => isV2Model ? new($"{process.Id}__{columnId}") : null),
        }.OfType<FieldMapping>().GroupBy(f => f.AppField.Column).Select(x => x.First());
    }

    /// <summary>
    /// Builds the transitions view, selecting only the mapped mined transition columns. When the
    /// process has no transitions definition, every app field and app table here is null. Mappings
    /// then exist only for columns found in the mined table, and they are placed under that table's
    /// Fqn. The to-mined-event column becomes a Reference to minedEventId, which the caller takes
    /// from the event-log mapping.
    /// </summary>
    private static (IList<FieldMapping> cols, IStatement stmt) GetCreateTransitionsTableQuery(IProcessDefinition process, Table minedTransitionsTable, string transitionsTableName, FieldId minedEventId)
    {
        var fields = new[]
        {
            CreateFieldMapping(minedTransitionsTable, minedTransitionsTable.Id, new(ColumnKnownNames.EdgeId), process.Transitions?.EdgeId, process.Transitions?.TransitionsTable, DataKind.Numeric),
            CreateFieldMapping(minedTransitionsTable, minedTransitionsTable.Id, new(ColumnKnownNames.TransitionId), process.Transitions?.TransitionId, process.Transitions?.TransitionsTable, DataKind.Id),
            CreateFieldMapping(minedTransitionsTable, minedTransitionsTable.Id, new(ColumnKnownNames.CaseId), process.Transitions?.CaseId, process.Transitions?.TransitionsTable, DataKind.Numeric),
            CreateFieldMapping(minedTransitionsTable, minedTransitionsTable.Id, new(ColumnKnownNames.FromNodeId), process.Transitions?.FromNodeId, process.Transitions?.TransitionsTable, DataKind.Numeric),
            CreateFieldMapping(minedTransitionsTable, minedTransitionsTable.Id, new(ColumnKnownNames.ToNodeId), process.Transitions?.ToNodeId, process.Transitions?.TransitionsTable, DataKind.Numeric),
            CreateFieldMapping(minedTransitionsTable, minedTransitionsTable.Id, new(ColumnKnownNames.FromMinedEventId), process.Transitions?.FromMinedEventId, process.Transitions?.TransitionsTable, DataKind.Numeric),
            CreateFieldMapping(minedTransitionsTable, minedTransitionsTable.Id, new(ColumnKnownNames.ToMinedEventId), process.Transitions?.ToMinedEventId, process.Transitions?.TransitionsTable, DataKind.Reference, referenceId: minedEventId),
            CreateFieldMapping(minedTransitionsTable, minedTransitionsTable.Id, new(ColumnKnownNames.ThroughputTime), null, process.Transitions?.TransitionsTable, DataKind.Duration),
            CreateFieldMapping(minedTransitionsTable, minedTransitionsTable.Id, new(ColumnKnownNames.WaitingTime), process.Transitions?.WaitingTime, process.Transitions?.TransitionsTable, DataKind.Duration),
            CreateFieldMapping(minedTransitionsTable, minedTransitionsTable.Id, new(ColumnKnownNames.ModelOnly), null, process.Transitions?.TransitionsTable, DataKind.Boolean),
            CreateFieldMapping(minedTransitionsTable, minedTransitionsTable.Id, new("FROM_CASE_SEQUENCE_INDEX"), process.Transitions?.TransitionFromCaseSequenceIndex, process.Transitions?.TransitionsTable, DataKind.Numeric),
            CreateFieldMapping(minedTransitionsTable, minedTransitionsTable.Id, new("TO_CASE_SEQUENCE_INDEX"), process.Transitions?.TransitionToCaseSequenceIndex, process.Transitions?.TransitionsTable, DataKind.Numeric),
        }.OfType<FieldMapping>().GroupBy(f => f.AppField.Column).Select(x => x.First()).ToList();

        // TRANSITION_CONFORMANCE is optional and is mapped the same way as EVENT_CONFORMANCE is
        // for events.
        if (minedTransitionsTable.Fields.Any(f => f.Value is { Display: "TRANSITION_CONFORMANCE", Exists: true }))
        {
            var conformance = CreateFieldMapping(minedTransitionsTable, minedTransitionsTable.Id, new(ColumnKnownNames.TransitionConformance), null, process.Transitions?.TransitionsTable, DataKind.Numeric);
            if (conformance is not null)
                fields.Add(conformance);
        }

        List<ColumnExpression> pickColumns = fields.Select(c => c.ColumnExpression).ToList();

        // No app columns are passed through here; the view contains only the mapped mined columns.
        var createTransitionsQuery = new CreateOrReplaceViewFromQuery(
            TableName: new TableName(transitionsTableName),
            Definition: new SelectClause(
                columns: pickColumns,
                from: new From(new TableName(minedTransitionsTable.Fqn))
            ),
            Replace: ReplaceMode.Replace
        );

        return (fields, createTransitionsQuery);
    }

    /// <summary>
    /// Chains one join per process onto the app cases table, from left to right. Each join matches
    /// the app case id with the mined cases table's only foreign key; Single throws if that table
    /// has none or several. Multi-process models use LEFT joins, so cases missing from one
    /// process's mined rows remain. Single-process models use INNER joins.
    /// </summary>
    private static ITableSource GetCasesJoin(ProcessGroup processGroup, bool isV2Model)
    {
        ITableSource join = new TableName(processGroup.Cases.CaseTable.Fqn);
        foreach (var pmtCases in processGroup.Processes)
        {
            join = new TableSourceJoin(
                Lhs: join,
                Rhs: new TableName(pmtCases.MinedCasesTable.Fqn),
                JoinType: isV2Model ? JoinType.Left : JoinType.Inner,
                Condition: new BooleanOperatorEqual(
                    NonNullFields.ColumnReferenceOrConstantNull(processGroup.Cases.CaseId),
                    NonNullFields.ColumnReferenceOrConstantNull(pmtCases.MinedCasesTable.ForeignKeys.Single()))
            );
        }
        return join;
    }

    /// <summary>
    /// Creates a transient column-store table of distinct (VariationId, NodeId, LeftIndex,
    /// RightIndex) rows from mined cases, events and nodes. It keeps only rows whose NODE_TYPE is 0
    /// and MODEL_ONLY is 0. The table name is taken unchanged from IndirectlyFollowsRelations.
    /// </summary>
    private static IStatement GetCreateIndirectlyFollowsTableQuery(IProcessTables processTables, Table minedCasesTable, Table minedEventsTable, Table minedNodesTable)
    {
        TableName stmtName = new(processTables.IndirectlyFollowsRelations);
        From joins = new(
            new TableSourceJoin(
                new TableSourceJoin(
                    new TableName(minedCasesTable.Fqn),
                    new TableName(minedEventsTable.Fqn),
                    JoinType.Inner,
                    new BooleanOperatorEqual(
                        new ColumnReference($"{minedCasesTable.Fqn}.CASE_ID"),
                        new ColumnReference($"{minedEventsTable.Fqn}.CASE_ID"))),
                new TableName(minedNodesTable.Fqn),
                JoinType.Inner,
                new BooleanOperatorEqual(
                    new ColumnReference($"{minedEventsTable.Fqn}.NODE_ID"),
                    new ColumnReference($"{minedNodesTable.Fqn}.NODE_ID"))));
        Where filter = new(new AndNode([
            new BooleanOperatorEqual(
                new ColumnReference($"{minedNodesTable.Fqn}.NODE_TYPE"),
                new ConstantInteger(0)),
            new BooleanOperatorEqual(
                new ColumnReference($"{minedEventsTable.Fqn}.MODEL_ONLY"),
                new ConstantInteger(0))
        ]));
        // Distinct collapses events that share the same variation, node and index pair into one
        // row.
        return new CreateOrReplaceTableFromQuery(
                stmtName,
                new SelectClause(
                    distinct: new Distinct(),
                    columns: new ColumnExpression[] {
                        new(new ColumnReference($"{minedCasesTable.Fqn}.VARIATION_ID"), new("VariationId")),
                        new(new ColumnReference($"{minedEventsTable.Fqn}.NODE_ID"), new("NodeId")),
                        new(new ColumnReference($"{minedEventsTable.Fqn}.INDIRECTLY_FOLLOWS_LEFT_INDEX"), new("LeftIndex")),
                        new(new ColumnReference($"{minedEventsTable.Fqn}.INDIRECTLY_FOLLOWS_RIGHT_INDEX"), new("RightIndex"))},
                    from: joins,
                    where: filter),
                ReplaceMode.Replace,
                TransientMode.Transient,
                IndexMode.ColumnStore
        );
    }

    /// <param name="displayName">A pretty name that user sees. Can be different from Column ID</param>
    private static FieldMapping? CreateFieldMapping(Table table, ColumnId outputName, ColumnField? field, bool fieldExists = true, FieldId? newId = null, string? displayName = null, ColumnAlias? alias = null)
    {
        // For an existing app field, the mined column is looked up by its table-model id and must
        // be a ColumnField, otherwise this throws. The FieldInfo copies the app field's id,
        // column, kind and table. It carries the reference target id when the app field is a
        // ReferenceField and applies the optional alias.
        if (field is not null)
        {
            if (table.Fields[JoinProcessMinerUtils.GetTableModelFieldId(table.Id, outputName)] is not ColumnField tableModelField)
            {
                throw new InvalidOperationException($"Field {outputName} is not a ColumnField");
            }

            return new FieldMapping(
                tableModelField,
                new FieldInfo(field.Id, field.Column, field.DataKind, field.Table.Fqn, field.Table.Id, (field as ReferenceField)?.Reference.Id, alias),
                fieldExists,
                newId,
                displayName
            );
        }

        // A null app field yields no mapping.
        return null;
    }

    /// <summary>
    /// Chooses between mapping an existing app field and declaring a new one; newId follows the
    /// process or the internal PMT id scheme depending on isProcessField. An existing app field is
    /// mapped with its table swapped to appTable when given, and is flagged IsFromAppJson.
    /// Otherwise, if the mined table has the column, a new FieldInfo is built with newId, the given
    /// kind, and appTable's location or else the mined table's Fqn and InternalName(tableName). If
    /// neither exists, the result is null.
    /// </summary>
    private static FieldMapping? CreateFieldMapping(Table table, string tableName, ColumnId columnName, ColumnField? field, Table? appTable, DataKind kind, FieldId? referenceId = null, bool isProcessField = false, string? displayName = null, Func<ColumnId, ColumnAlias?>? aliasGetter = null)
    {
        Func<string, ColumnId, FieldId> getNewIdFunc = isProcessField ? JoinProcessMinerUtils.GetProcessPmtFieldId : JoinProcessMinerUtils.GetInternalPmtFieldId;
        var newId = getNewIdFunc(tableName, columnName);
        var alias = aliasGetter?.Invoke(columnName);

        if (field is not null)
            return CreateFieldMapping(table, columnName, field with { Table = appTable ?? field.Table }, true, newId, displayName, alias);

        var tableModelFieldId = JoinProcessMinerUtils.GetTableModelFieldId(table.Id, columnName);
        if (table.Fields.TryGetValue(tableModelFieldId, out var tableField))
            return new FieldMapping((tableField as ColumnField) ?? throw new InvalidOperationException($"Field {columnName} is not a ColumnField"), new FieldInfo(newId, columnName, kind, appTable?.Fqn ?? table.Fqn, appTable?.Id ?? InternalName(tableName), referenceId, alias), false, newId, displayName);

        return null;
    }

    /// <summary>
    /// Create 1 group for 1 cases table (multiple processes can have common cases - in V1 or V2 with mutually exclusive processes)
    /// </summary>
    private async Task<IReadOnlyCollection<ProcessGroup>> CreateProcessGroups(AppModel application, CancellationToken cancellationToken)
    {
        // Groups processes by their cases table, so processes sharing one cases table end up in a
        // single cases view. Each group's cases definition is taken from its first process.
        var groups = application
            .Processes
            .GroupBy(p => p.Cases.CaseTable)
            .Select(g => new
            {
                Cases = g.First().Cases,
                Processes = g.Select(p => p)
            });

        var processGroups = new List<ProcessGroup>();
        foreach (var group in groups)
        {
            var processGroupItems = new List<ProcessGroupItem>();
            foreach (var process in group.Processes)
            {
                // Multi-process models get per-process table names keyed by process id;
                // single-process models use the fixed set.
                IProcessTables processTables = application.SupportsMultiProcess ? new MultiProcessTables(process.Id) : new ProcessTables();

                // Order matters here. The events model references the nodes primary key, and the
                // transitions model references both the nodes and events primary keys, so nodes
                // come first and transitions last.
                Table minedNodesTable = await CreateMinedNodesTable(application, processTables.MinedNodes, cancellationToken);
                IField minedNodesId = minedNodesTable.PrimaryKey;

                Table minedCasesTable = await CreateMinedCasesTable(application, process, processTables.MinedCases, cancellationToken);

                Table minedEventsTable = await CreateMinedEventsTable(application, process, processTables.MinedEvents, minedNodesId, cancellationToken);
                IdField minedEventId = minedEventsTable.PrimaryKey;

                Table minedTransitionsTable = await CreateMinedTransitionsTable(application, process, processTables.MinedTransitions, minedNodesId, minedEventId, cancellationToken);
                processGroupItems.Add(new ProcessGroupItem(
                    process,
                    processTables,
                    minedNodesTable,
                    minedEventsTable,
                    minedCasesTable,
                    minedTransitionsTable
                ));
            }
            processGroups.Add(new ProcessGroup(group.Cases, processGroupItems));
        }

        return processGroups;
    }

    /// <summary>
    /// Only reports a warning; the table is replaced regardless.
    /// </summary>
    private async Task WarnIfTableExists(string tableName, CancellationToken cancellationToken)
    {
        if (await tableInformationService.TableExists(tableName, cancellationToken))
        {
            messages.Report(UserWarning.ExistingTableWillBeReplaced, new Dictionary<string, string>
            {
                ["TableName"] = tableName
            });
        }
    }

    /// <summary>
    /// Describes all target tables in one query and keeps only the (table, column) pairs that are
    /// also targets of a mapping. The pairs are sorted so the warnings come out in a stable order,
    /// and one warning is reported per pair.
    /// </summary>
    private async Task WarnIfColumnsExist(ICollection<FieldMapping> pmtFields, CancellationToken cancellationToken)
    {
        var tables = pmtFields.Select(x => x.AppField.TableFqn).Distinct().Select(fqn => new TableName(fqn)).ToList();
        // With no mappings there is nothing to describe, so the warehouse query is skipped.
        if (tables.Count == 0)
        {
            // no tables, ignore this warning
            return;
        }

        var existingColumns = (await queryExecutor.QueryWarehouseAsync<DescribeColumns.ColumnInfo>(new DescribeColumns(tables), cancellationToken))
            .Select(description => (description.TableName, description.ColumnName))
            .Intersect(pmtFields.Select(f => (f.AppField.TableFqn, f.AppField.Column))).Order();

        foreach (var (table, column) in existingColumns)
        {
            messages.Report(UserWarning.ExistingColumnWillBeReplaced, new Dictionary<string, string>
            {
                ["TableName"] = table,
                ["ColumnName"] = column.Value,
            });
        }
    }

    /// <summary>
    /// The target side of a mapping: where the column lands in the app model. An alias, when set,
    /// replaces the column name in both DbId and ColumnId. For example, with TableId Cases, Column
    /// X and alias P1__X, DbId is Cases.P1__X while Column stays X.
    /// </summary>
    public record FieldInfo(FieldId Id, ColumnId Column, DataKind Kind, string TableFqn, string TableId, FieldId? ReferenceId, ColumnAlias? ColumnAlias = null)
    {
        public string DbId => $"{TableId}.{ColumnAlias?.Value ?? Column.Value}";

        public ColumnId ColumnId => ColumnAlias is not null ? new(ColumnAlias.Value) : Column;
    }

    /// <summary>
    /// OutputField is the mined table column being read, and AppField is its app target.
    /// IsFromAppJson tells whether the app model already defined the field, and NewId is the id it
    /// gets in the output.
    /// </summary>
    public record FieldMapping(ColumnField OutputField, FieldInfo AppField, bool IsFromAppJson, FieldId? NewId, string? DisplayName = null)
    {
        /// <summary>
        /// Selects the mined column under the alias when there is one, otherwise under the app
        /// column name.
        /// </summary>
        public ColumnExpression ColumnExpression => new(NonNullFields.ColumnReferenceOrConstantNull(OutputField), AppField.ColumnAlias ?? new ColumnAlias(AppField.Column));
    }

    /// <summary>
    /// Materializes one group. The cases view is created once for the group. Then, for each
    /// process, the event log view, the transitions view and the indirectly-follows table are
    /// created in that order, because the event-log mapping supplies the mined event id field used
    /// by transitions. All mappings are accumulated and turned into the updated details at the end.
    /// </summary>
    private async Task<MaterializationDetailsDto> AddMinedColumns(AppModel application, ProcessGroup processGroup, MaterializationDetailsDto qmDetailsDto, bool isV2Model, DataModelDto? userDataModel = null, CancellationToken cancellationToken = default)
    {
        // The table-name map from the incoming details is updated in place below and returned as
        // TableFqns.
        var tableFqns = qmDetailsDto.GetTableFqns();

        var replacedColumns = await CreateCases(processGroup, isV2Model, cancellationToken);

        foreach (var processGroupItem in processGroup.Processes)
        {
            var process = processGroupItem.Process;
            var processTables = processGroupItem.ProcessTables;
            var minedNodesTable = processGroupItem.MinedNodesTable;
            var minedCasesTable = processGroupItem.MinedCasesTable;
            var minedEventsTable = processGroupItem.MinedEventsTable;
            var minedEventId = minedEventsTable.PrimaryKey;
            var minedTransitionsTable = processGroupItem.MinedTransitionsTable;

            // Multi-process mode is read from the table set here. CreateProcessGroups picks
            // MultiProcessTables exactly when the model supports multiple processes, so this
            // agrees with isV2Model.
            var replacedEventLogColumns = await CreateEventLog(process, minedNodesTable, minedEventsTable, minedCasesTable, processTables is MultiProcessTables, userDataModel, cancellationToken);
            // Single throws unless exactly one event-log mapping targets the mined event id
            // column. Its app field id becomes the reference target of the transitions'
            // to-mined-event column.
            var eventLogMinedEventId = replacedEventLogColumns.Single(f => f.AppField.Column == minedEventId.Column).AppField.Id;

            var replacedTransitionColumns = await CreatedTransitions(process, minedTransitionsTable, processTables.Transitions, eventLogMinedEventId, cancellationToken);

            await CreateIndirectlyFollows(processTables, minedCasesTable, minedEventsTable, minedNodesTable, cancellationToken);

            // add fields to app model - EVENT_LOG and TRANSITIONS
            var eventLogInternalName = InternalName(process.EventLog.EventLogTable.Id);
            // The cases and event-log table ids now resolve to their internal view names.
            tableFqns[process.Cases.CaseTable.Id] = InternalName(process.Cases.CaseTable.Id);
            tableFqns[process.EventLog.EventLogTable.Id] = eventLogInternalName;
            if (process.Transitions is not null)
            {
                tableFqns[process.Transitions.TransitionsTable.Id] = processTables.Transitions;
            }
            else
            {
                // Without an app transitions definition, the transitions view name is registered
                // with itself as the key.
                tableFqns[processTables.Transitions] = processTables.Transitions;
            }

            // Mappings from every process are collected so that all of them are reflected in the
            // returned details.
            replacedColumns = [.. replacedColumns, .. replacedEventLogColumns, .. replacedTransitionColumns];
        }

        // Fields the app model did not define become extra fields, typed from their mapped kind
        // and named by NewId and DisplayName.
        var extraFields = replacedColumns.Where(f => !f.IsFromAppJson).Select(f => new ExtraFieldDto(f.AppField.TableId, ColumnFieldDto.FromFieldKind(f.AppField.Kind, f.AppField.ColumnId, f.NewId, f.DisplayName, f.AppField.ReferenceId))).ToList();
        // App-defined Id or Reference fields that received a new id are re-declared as Ordinal
        // under their own app id.
        var existingIdOrRefFieldChangeToOrdinalField = replacedColumns
            .Where(f => f.NewId is not null && f.IsFromAppJson)
            .Where(f => f.AppField.Kind is DataKind.Id or DataKind.Reference)
            .Select(f => new ExtraFieldDto(f.AppField.TableId, new(f.AppField.Column, DataKind.Ordinal, f.AppField.Id)));

        // ExistingFields adds the DbId of each mapping whose mined column exists. DatabaseColumns
        // records, keyed by app table id, each mapping's column with NewId (or its app id) and the
        // mined column's database type.
        return qmDetailsDto with
        {
            TableFqns = tableFqns,
            ExistingFields =
                qmDetailsDto.GetExistingColumns(application)
                    .Concat(
                        replacedColumns.Where(f => f.OutputField.Exists)
                            .Select(f => f.AppField.DbId))
                    .ToHashSet(),
            DatabaseColumns = qmDetailsDto.MergeDatabaseColumns(replacedColumns, f => f.AppField.TableId, f => new(f.AppField.ColumnId, f.NewId ?? f.AppField.Id, f.OutputField.DatabaseType)),
            ExtraFields = qmDetailsDto.GetExtraFields().Union(extraFields).Union(existingIdOrRefFieldChangeToOrdinalField).ToList(),
        };
    }

    /// <summary>
    /// Create the indirectly follows relations table in warehouse
    /// </summary>
    private async Task CreateIndirectlyFollows(IProcessTables processTables, Table minedCasesTable, Table minedEventsTable, Table minedNodesTable, CancellationToken cancellationToken)
    {
        messages.Report(UserInformation.CreatingNewIndirectlyFollowedByTable);

        var createIndirectlyFollowsQuery = GetCreateIndirectlyFollowsTableQuery(processTables, minedCasesTable, minedEventsTable, minedNodesTable);

        await queryExecutor.ExecuteWarehouseAdminCommandAsync(createIndirectlyFollowsQuery, cancellationToken);
    }

    /// <summary>
    /// Create the transitions view in warehouse
    /// </summary>
    /// <returns>mapped fields with their newly inferred types</returns>
    private async Task<IList<FieldMapping>> CreatedTransitions(IProcessDefinition process, Table minedTransitionsTable, string transitionsTableName, FieldId eventLogMinedEventId, CancellationToken cancellationToken)
    {
        // The existing-table warning is issued only when the app defines a transitions table.
        // Otherwise the progress message falls back to the MINED_TRANSITIONS label.
        if (process.Transitions is not null)
            await WarnIfTableExists(process.Transitions.TransitionsTable.Id, cancellationToken);

        messages.Report(UserInformation.CreatingNewTransitions, new Dictionary<string, string>
        {
            [$"TransitionsTable"] = process.Transitions?.TransitionsTable.Fqn ?? "MINED_TRANSITIONS",
        });

        // transitionsTableName is the per-process transitions name from the table set and becomes
        // the view name.
        var (createdTransitionColumns, createTransitionsQuery) = GetCreateTransitionsTableQuery(process, minedTransitionsTable, transitionsTableName, eventLogMinedEventId);

        await queryExecutor.ExecuteWarehouseAdminCommandAsync(createTransitionsQuery, cancellationToken);

        return createdTransitionColumns;
    }

    private async Task<Table> CreateMinedTransitionsTable(AppModel application, IProcessDefinition process, string tableName, IField minedNodesId, IdField minedEventId, CancellationToken cancellationToken)
    {
        // The transitions and events models live under the QmPrefixed name, while the cases and
        // nodes models use the PmtPrefixed one.
        string tableFqn = QueryConstants.QmPrefixed(tableName);
        // Declares an id column, reference columns to the process case identifier, the nodes and
        // the mined events, and the numeric and boolean columns. These references are why it must
        // be created after the nodes and events models.
        Table minedTransitionsTable = await JoinProcessMinerUtils.CreateTableModel(application, queryExecutor, cancellationToken, tableName, tableFqn, [
            new IdFieldDto(new ColumnId(ColumnKnownNames.TransitionId)),
            new ReferenceFieldDto(process.CaseIdentifier.Id, new ColumnId(ColumnKnownNames.CaseId)),
            new ReferenceFieldDto(minedNodesId.Id, new ColumnId(ColumnKnownNames.FromNodeId)),
            new ReferenceFieldDto(minedNodesId.Id, new ColumnId(ColumnKnownNames.ToNodeId)),
            new ReferenceFieldDto(minedEventId.Id, new ColumnId(ColumnKnownNames.FromMinedEventId)),
            new ReferenceFieldDto(minedEventId.Id, new ColumnId(ColumnKnownNames.ToMinedEventId)),
            new ColumnFieldDto(new ColumnId(ColumnKnownNames.ThroughputTime), DataKind.Numeric),
            new ColumnFieldDto(new ColumnId(ColumnKnownNames.WaitingTime), DataKind.Numeric),
            new ColumnFieldDto(new ColumnId(ColumnKnownNames.ModelOnly), DataKind.Boolean),
            new ColumnFieldDto(new ColumnId(ColumnKnownNames.EdgeId), DataKind.Numeric),
            new ColumnFieldDto(new ColumnId(ColumnKnownNames.TransitionConformance), DataKind.Numeric),
            new ColumnFieldDto(new ColumnId("FROM_CASE_SEQUENCE_INDEX"), DataKind.Numeric),
            new ColumnFieldDto(new ColumnId("TO_CASE_SEQUENCE_INDEX"), DataKind.Numeric),
        ]);
        // Registering the model in the application makes the table part of the AppModel for the
        // rest of this run.
        application.AddTable(minedTransitionsTable);
        return minedTransitionsTable;
    }

    private async Task<IList<FieldMapping>> CreateCases(ProcessGroup processGroup, bool isV2Model, CancellationToken cancellationToken)
    {
        // create cases view
        messages.Report(UserInformation.CreatingNewCasesTable, new Dictionary<string, string>
        {
            ["CasesTable"] = processGroup.Cases.CaseTable.Fqn,
        });

        var (replacedCasesColumns, createCasesQuery) = GetCreateCasesTableQuery(processGroup, isV2Model);

        // Mapping targets are checked for existing columns before the cases view is replaced.
        await WarnIfColumnsExist(replacedCasesColumns, cancellationToken);

        await queryExecutor.ExecuteWarehouseAdminCommandAsync(createCasesQuery, cancellationToken);

        return replacedCasesColumns;
    }

    private async Task<IList<FieldMapping>> CreateEventLog(IProcessDefinition process, Table minedNodesTable, Table minedEventsTable, Table minedCasesTable, bool isV2Model, DataModelDto? userDataModel, CancellationToken cancellationToken)
    {
        // create event log view
        messages.Report(UserInformation.CreatingNewEventsTable, new Dictionary<string, string>
        {
            ["EventsTable"] = process.EventLog.EventLogTable.Fqn,
        });

        // Get maxEventId
        long maxEventId = (await queryExecutor.QueryWarehouseAsync<long>(new SelectClause(
            columns: [new ColumnExpression(new Coalesce(new Max(NonNullFields.ColumnReferenceOrConstantNull(process.EventLog.EventId)), new ConstantInteger(0)), new("max"))],
            from: new From(new TableName(process.EventLog.EventId.Table.Fqn))
        ), cancellationToken)).Single();

        // maxEventId is COALESCE(MAX(app event id), 0) over the table holding the event id. An
        // empty table yields 0, so synthetic ids start at 1 plus MINED_EVENT_ID.
        var (fields, createEventLogQuery) = GetCreateEventLogTableQuery(process, minedNodesTable, minedEventsTable, minedCasesTable, maxEventId, isV2Model, userDataModel);

        await queryExecutor.ExecuteWarehouseAdminCommandAsync(createEventLogQuery, cancellationToken);

        // Event id, activity, case id, start and end are left out of the existing-column warning.
        // Null entries contribute null ids, which match no mapping.
        ColumnField?[] alwaysReplaced = [process.EventLog.EventId, process.EventLog.Activity, process.EventLog.CaseId, process.EventLog.Start, process.EventLog.End];

        var replacedFields = fields.Where(f => !alwaysReplaced.Select(x => x?.Id).Contains(f.AppField.Id)).ToList();

        await WarnIfColumnsExist(replacedFields, cancellationToken);

        // All mappings are returned, including those left out of the warning.
        return fields;
    }

    private async Task<Table> CreateMinedEventsTable(AppModel application, IProcessDefinition process, string tableName, IField minedNodesId, CancellationToken cancellationToken)
    {
        string tableFqn = QueryConstants.QmPrefixed(tableName);
        // Events reference the app case id, the app event id and the nodes primary key. CaseId and
        // EventId are asserted non-null here.
        Table minedEventsTable = await JoinProcessMinerUtils.CreateTableModel(application, queryExecutor, cancellationToken, tableName, tableFqn, [
            new ReferenceFieldDto(process.Cases.CaseId!.Id, new ColumnId(ColumnKnownNames.CaseId)),
            new IdFieldDto(new ColumnId(ColumnKnownNames.MinedEventId)),
            new ReferenceFieldDto(process.EventLog.EventId!.Id, new ColumnId(ColumnKnownNames.EventId)),
            new ReferenceFieldDto(minedNodesId.Id, new ColumnId(ColumnKnownNames.NodeId)),
            new ColumnFieldDto(new ColumnId(ColumnKnownNames.CycleTime), DataKind.Numeric),
            new ColumnFieldDto(new ColumnId(ColumnKnownNames.ThroughputTime), DataKind.Numeric),
            new ColumnFieldDto(new ColumnId(ColumnKnownNames.EventStart), DataKind.Timestamp),
            new ColumnFieldDto(new ColumnId(ColumnKnownNames.EventEnd), DataKind.Timestamp),
            new ColumnFieldDto(new ColumnId(ColumnKnownNames.CaseSequenceIndex), DataKind.Numeric),
            new ColumnFieldDto(new ColumnId(ColumnKnownNames.IndirectlyFollowsLeftIndex), DataKind.Numeric),
            new ColumnFieldDto(new ColumnId(ColumnKnownNames.IndirectlyFollowsRightIndex), DataKind.Numeric),
            new ColumnFieldDto(new ColumnId(ColumnKnownNames.IsMicro), DataKind.Boolean),
            new ColumnFieldDto(new ColumnId(ColumnKnownNames.ModelOnly), DataKind.Boolean),
            new ColumnFieldDto(new ColumnId(ColumnKnownNames.EventConformance), DataKind.Numeric),
        ]);
        application.AddTable(minedEventsTable);
        return minedEventsTable;
    }

    private async Task<Table> CreateMinedCasesTable(AppModel application, IProcessDefinition process, string tableName, CancellationToken cancellationToken)
    {
        // Mined cases reference the app case id and carry the variation, timing and conformance
        // columns.
        var minedCasesTable = await JoinProcessMinerUtils.CreateTableModel(application, queryExecutor, cancellationToken, tableName, QueryConstants.PmtPrefixed(tableName), [
            new ReferenceFieldDto(process.Cases.CaseId.Id, new(ColumnKnownNames.CaseId)),
            new ColumnFieldDto(new ColumnId(ColumnKnownNames.VariationId), DataKind.Numeric),
            new ColumnFieldDto(new ColumnId(ColumnKnownNames.CaseStart), DataKind.Timestamp),
            new ColumnFieldDto(new ColumnId(ColumnKnownNames.CaseEnd), DataKind.Timestamp),
            new ColumnFieldDto(new ColumnId(ColumnKnownNames.CaseThroughputTime), DataKind.Numeric),
            new ColumnFieldDto(new ColumnId(ColumnKnownNames.CaseCycleTime), DataKind.Numeric),
            new ColumnFieldDto(new ColumnId(ColumnKnownNames.CaseWaitingTime), DataKind.Numeric),
            new ColumnFieldDto(new ColumnId(ColumnKnownNames.CaseConforming), DataKind.Boolean),
            ]);

        // The directly-follows miner gets no conformance column, so GetCasesFields yields no
        // mapping for it.
        if (process.Miner == MinerType.DirectlyFollows)
        {
            minedCasesTable.Fields.Remove(JoinProcessMinerUtils.GetTableModelFieldId(tableName, new(ColumnKnownNames.CaseConforming)));
        }

        application.AddTable(minedCasesTable);
        return minedCasesTable;
    }

    private async Task<Table> CreateMinedNodesTable(AppModel application, string tableName, CancellationToken cancellationToken)
    {
        // Nodes have an id plus activity, node type and parent columns, and each process gets its
        // own nodes model.
        var minedNodesTable = await JoinProcessMinerUtils.CreateTableModel(application, queryExecutor, cancellationToken, tableName, QueryConstants.PmtPrefixed(tableName), [
            new IdFieldDto(new(ColumnKnownNames.NodeId)),
            new ColumnFieldDto(new ColumnId(ColumnKnownNames.Activity), DataKind.Nominal),
            new ColumnFieldDto(new ColumnId(ColumnKnownNames.NodeType), DataKind.Nominal),
            new ColumnFieldDto(new ColumnId(ColumnKnownNames.ParentNodeId), DataKind.Numeric),
        ]);
        application.AddTable(minedNodesTable);
        return minedNodesTable;
    }

    /// <summary>
    /// One cases definition together with the processes whose mined output is joined onto it.
    /// </summary>
    public record ProcessGroup(ProcessCasesDefinition Cases, IReadOnlyCollection<ProcessGroupItem> Processes);
    /// <summary>
    /// Per-process bundle of the table-name set and the four mined table models created for that
    /// process.
    /// </summary>
    public record ProcessGroupItem(
        IProcessDefinition Process,
        IProcessTables ProcessTables,
        Table MinedNodesTable,
        Table MinedEventsTable,
        Table MinedCasesTable,
        Table MinedTransitionsTable
    );
}
