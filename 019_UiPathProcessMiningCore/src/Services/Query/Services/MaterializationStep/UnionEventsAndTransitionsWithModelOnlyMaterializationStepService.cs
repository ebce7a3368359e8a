/*
 * Builds, for each process of an app, warehouse tables of events and transitions that merge the
 * process miner's mined rows with model-only rows and tag every row with a MODEL_ONLY boolean.
 * Execute turns the context's DTOs into an app model. It then calls
 * CreateEventsAndTransitionsUnion once for a single-process app, or once per process otherwise.
 * That method adds table models for the mined tables to the shared app. Unless the miner is
 * Directly Follows, it also reads the current maximum event and transition ids and creates
 * model-only intermediates whose ids are offset past those maxima and whose missing columns are
 * filled with typed nulls. It then wraps each mined table in a view that adds MODEL_ONLY false and
 * writes the final table either as a plain copy of that view or as a union of the mined and
 * model-only intermediates over one shared column list.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

/// <summary>
/// Keeps no per-run state beyond its two injected services; everything about a run lives in locals
/// and in the app model passed along.
/// </summary>
public class UnionEventsAndTransitionsWithModelOnlyMaterializationStepService : IMaterializationStepService
{
    private readonly IQueryExecutor _queryExecutor;
    private readonly IAppModelProviderService _appModelProviderService;
    /// <summary>
    /// One sequence name serves every run; CreateIntermediateTableModelOnlyEventsQuery creates it
    /// right before reading it and drops it right after.
    /// </summary>
    private static readonly string EventIdSequenceName = QueryConstants.QmPrefixed("seq_event_id");

    /// <summary>
    /// Columns the model-only events table supplies itself; every other existing mined-events field
    /// gets a null placeholder on the model-only side, so both sides of the union have the same
    /// columns.
    /// </summary>
    private static readonly List<string> ModelOnlyEventsFieldNames =
        ["MINED_EVENT_ID", "CASE_ID", "NODE_ID", "INDIRECTLY_FOLLOWS_LEFT_INDEX", "INDIRECTLY_FOLLOWS_RIGHT_INDEX"];
    /// <summary>
    /// Model-only transition columns that are copied as they are; TRANSITION_ID is left out because
    /// the model-only transitions view emits it shifted by the largest mined id.
    /// </summary>
    private static readonly List<string> ModelOnlyTransitionsFieldNamesWithoutTransitionId =
        ["CASE_ID", "FROM_NODE_ID", "TO_NODE_ID", "FROM_MINED_EVENT_ID", "TO_MINED_EVENT_ID", "EDGE_ID"];
    /// <summary>
    /// Full list used to decide which mined transition fields need a null placeholder;
    /// TRANSITION_ID is on it, so the mined id column is never replaced by a null.
    /// </summary>
    private static readonly List<string> ModelOnlyTransitionsFieldNames =
        [.. ModelOnlyTransitionsFieldNamesWithoutTransitionId, "TRANSITION_ID"];

    public UnionEventsAndTransitionsWithModelOnlyMaterializationStepService(IQueryExecutor queryExecutor,
        IAppModelProviderService appModelProviderService)
    {
        _queryExecutor = queryExecutor;
        _appModelProviderService = appModelProviderService;
    }

    /// <summary>
    /// Returns the materialization details it received, threaded through each per-process call; the
    /// per-process method hands them back unchanged.
    /// </summary>
    public async Task<MaterializationDetailsDto> Execute(IMaterializationContext context, CancellationToken cancellationToken)
    {
        var app = _appModelProviderService.FromDto(context.AppModelDto,
            new AppModelDetails(context.QmDetailsDto));

        // A single-process app uses the unprefixed ProcessTables names and only its first process;
        // First throws if the app has no processes.
        if (!app.SupportsMultiProcess)
        {
            return await CreateEventsAndTransitionsUnion(app, context.QmDetailsDto, new ProcessTables(), app.Processes.First(), cancellationToken);
        }

        var qmDetailsDto = context.QmDetailsDto;
        // Processes run one after another, each on its own MultiProcessTables names, and all of
        // them add their table models to the same app instance.
        foreach (var process in app.Processes)
        {
            qmDetailsDto = await CreateEventsAndTransitionsUnion(app, qmDetailsDto, new MultiProcessTables(process.Id), process, cancellationToken);
        }

        return qmDetailsDto;
    }

    /// <summary>
    /// Builds an unaliased reference such as view.CASE_ID, so the union output keeps the bare
    /// column name.
    /// </summary>
    private static ColumnExpression ToColumnExpression(string tableName, string columnName) =>
        new(new ColumnReference($"{tableName}.{columnName}"), null);

    /// <summary>
    /// Wraps a mined table in a view that adds MODEL_ONLY false. With a column list, only those
    /// columns plus the flag are selected; with null, as happens for the Directly Follows miner,
    /// every column of the table is taken.
    /// </summary>
    private static IStatement CreateIntermediateViewMinedObjectQuery(string viewName, string tableName,
        List<IColumn>? existingColumns)
    {
        var unionColumns = existingColumns ?? [new AliasColumnStar(new TableAlias(tableName))];
        // This adds to the caller's list itself, so the list passed in also ends up holding the
        // MODEL_ONLY column.
        unionColumns.Add(new ColumnExpression(
            new Ast.Cast(new ConstantInteger(0), new DataTypeBoolean()),
            new ColumnAlias("MODEL_ONLY")
        ));
        return new CreateOrReplaceViewFromQuery(
            new TableName(viewName),
            new SelectClause(
                distinct: null,
                columns: unionColumns,
                from: new From(new TableName(tableName)),
                where: null,
                groupBy: null,
                with: null,
                orderBy: null,
                limit: null
            ),
            ReplaceMode.Replace);
    }

    /// <summary>
    /// Walks the mined table's fields whose Exists flag is set and fills three caller-owned lists
    /// in step: a qualified reference per field for the mined view, the field's name for the union,
    /// and, for a field the model-only side lacks, a null cast to that field's type and aliased
    /// with its name. Fields with Exists false land in none of the lists, so they drop out of both
    /// union sides. Example: for mined events, CYCLE_TIME gets a null placeholder while CASE_ID
    /// does not, since CASE_ID is a model-only column.
    /// </summary>
    private static void ProcessUnionFields(Table minedTable, string prefixedMinedTableName, List<string> modelOnlyFieldNames, List<IColumn> existingColumns, List<string> unionColumns, List<ColumnExpression> missingColumns)
    {
        // process fields that exist in the mined table
        foreach (var field in minedTable.Fields.Where(field => field.Value.Exists))
        {
            // The display name serves both as the column name in the warehouse reference and as
            // the name the union columns are matched on.
            var fieldName = field.Value.Display;
            existingColumns.Add(new ColumnExpression(new ColumnReference($"{prefixedMinedTableName}.{fieldName}"),
                null));
            if (!modelOnlyFieldNames.Contains(fieldName))
            {
                // The null keeps the field's type, so model-only rows line up with the mined
                // column in the union.
                missingColumns.Add(new ColumnExpression(((ColumnField)field.Value).CastFieldAsNull(), new ColumnAlias(fieldName))); // not present in model only view
            }

            // The order of this list fixes the column order of both union selects, which must
            // match by position.
            unionColumns.Add(fieldName);
        }
    }

    /// <summary>
    /// Runs one process through the whole pipeline and returns the details argument unchanged. The
    /// Directly Follows branch skips every model-only step and leaves the union and existing column
    /// lists null; this works only because the mined view then takes all columns and the enriched
    /// table merely copies that view.
    /// </summary>
    private async Task<MaterializationDetailsDto> CreateEventsAndTransitionsUnion(AppModel app, MaterializationDetailsDto qmDetailsDto, IProcessTables processTables, IProcessDefinition process, CancellationToken cancellationToken)
    {
        var isDirectlyFollows = process.Miner == MinerType.DirectlyFollows;

        // The mined nodes model is built and added for both miners, because the events and
        // transitions models below point their node columns at its primary key.
        var minedNodesTable = await JoinProcessMinerUtils.CreateTableModel(app, _queryExecutor, cancellationToken,
            processTables.MinedNodes, QueryConstants.PmtPrefixed(processTables.MinedNodes),
            new IdFieldDto(new ColumnId("NODE_ID")),
            new ColumnFieldDto(new ColumnId("ACTIVITY"), DataKind.Nominal),
            new ColumnFieldDto(new ColumnId("NODE_TYPE"), DataKind.Nominal),
            new ColumnFieldDto(new ColumnId("PARENT_NODE_ID"), DataKind.Numeric));
        app.AddTable(minedNodesTable);

        // The names carry the process id, so several processes in one app get distinct
        // intermediates.
        var iViewMoEventsName = QueryConstants.QmPrefixed($"iview_{process.Id}_MO_EVENTS");
        var iViewMoTransitionsName = QueryConstants.QmPrefixed($"iview_{process.Id}_MO_TRANSITIONS");

        List<IColumn>? existingColumnsMinedEvents = null;
        List<IColumn>? existingColumnsMinedTransitions = null;

        List<string>? unionColumnsEvents = null;
        List<string>? unionColumnsTransitions = null;

        var minedEvents = QueryConstants.PmtPrefixed(processTables.MinedEvents);
        var minedTransitions = QueryConstants.PmtPrefixed(processTables.MinedTransitions);

        // Only miners other than Directly Follows have model-only rows to merge.
        if (!isDirectlyFollows)
        {
            // Events must be modelled before transitions, because FROM_MINED_EVENT_ID and
            // TO_MINED_EVENT_ID reference this table's primary key.
            var minedEventsTable = await JoinProcessMinerUtils.CreateTableModel(app, _queryExecutor, cancellationToken,
                processTables.MinedEvents, minedEvents,
                new ReferenceFieldDto(process.Cases.CaseId.Id, new ColumnId("CASE_ID")),
                new IdFieldDto(new ColumnId("MINED_EVENT_ID")),
                new ReferenceFieldDto(process.EventLog.EventId.Id, new ColumnId("EVENT_ID")),
                new ReferenceFieldDto(minedNodesTable.PrimaryKey.Id, new ColumnId("NODE_ID")),
                new ColumnFieldDto(new ColumnId("CYCLE_TIME"), DataKind.Numeric),
                new ColumnFieldDto(new ColumnId("THROUGHPUT_TIME"), DataKind.Numeric),
                new ColumnFieldDto(new ColumnId("EVENT_START"), DataKind.Timestamp),
                new ColumnFieldDto(new ColumnId("EVENT_END"), DataKind.Timestamp),
                new ColumnFieldDto(new ColumnId("CASE_SEQUENCE_INDEX"), DataKind.Numeric),
                new ColumnFieldDto(new ColumnId("INDIRECTLY_FOLLOWS_LEFT_INDEX"), DataKind.Numeric),
                new ColumnFieldDto(new ColumnId("INDIRECTLY_FOLLOWS_RIGHT_INDEX"), DataKind.Numeric),
                new ColumnFieldDto(new ColumnId("EVENT_CONFORMANCE"), DataKind.Numeric),
                new ColumnFieldDto(new ColumnId("IS_MICRO"), DataKind.Boolean));
        
        
            app.AddTable(minedEventsTable);

            var missingColumnsMoEvents = new List<ColumnExpression>();
            existingColumnsMinedEvents = new List<IColumn>();
        
            unionColumnsEvents = new List<string>();
        
            ProcessUnionFields(minedEventsTable, minedEvents,
                ModelOnlyEventsFieldNames, existingColumnsMinedEvents, unionColumnsEvents, missingColumnsMoEvents);

            // The model-only events query produces EVENT_ID and EVENT_CONFORMANCE itself, as a
            // generated id and 0, so their null placeholders are dropped; otherwise each column
            // would be emitted twice.
            var missingColumnsMoEventsWithoutEventIdAndConformance = missingColumnsMoEvents
                .Where(c => c.Alias?.Value != "EVENT_ID" && c.Alias?.Value != "EVENT_CONFORMANCE")
                .ToList();
        
            // Transitions
            // CASE_ID, FROM_NODE_ID, TO_NODE_ID, FROM_MINED_EVENT_ID, TO_MINED_EVENT_ID - use primary keys from mined tables
            // TRANSITION_ID - unique
            // TRANSITION_CONFORMANCE - 0
            var minedTransitionsTable = await JoinProcessMinerUtils.CreateTableModel(app, _queryExecutor, cancellationToken,
                processTables.MinedTransitions, minedTransitions,
                new IdFieldDto(new ColumnId("TRANSITION_ID")),
                new ReferenceFieldDto(
                    process.CaseIdentifier.Id,
                    new ColumnId("CASE_ID")),
                new ReferenceFieldDto(
                    minedNodesTable.PrimaryKey.Id,
                    new ColumnId("FROM_NODE_ID")),
                new ReferenceFieldDto(
                    minedNodesTable.PrimaryKey.Id,
                    new ColumnId("TO_NODE_ID")),
                new ReferenceFieldDto(
                    minedEventsTable.PrimaryKey.Id,
                    new ColumnId("FROM_MINED_EVENT_ID")),
                new ReferenceFieldDto(
                    minedEventsTable.PrimaryKey.Id,
                    new ColumnId("TO_MINED_EVENT_ID")),
                new ColumnFieldDto(new ColumnId("EDGE_ID"), DataKind.Numeric),
                new ColumnFieldDto(new ColumnId("THROUGHPUT_TIME"), DataKind.Numeric),
                new ColumnFieldDto(new ColumnId("WAITING_TIME"), DataKind.Numeric),
                new ColumnFieldDto(new ColumnId("TRANSITION_CONFORMANCE"), DataKind.Numeric),
                new ColumnFieldDto(new ColumnId("FROM_CASE_SEQUENCE_INDEX"), DataKind.Numeric),
                new ColumnFieldDto(new ColumnId("TO_CASE_SEQUENCE_INDEX"), DataKind.Numeric));
        
            app.AddTable(minedTransitionsTable);

            var missingColumnsMoTransitions = new List<ColumnExpression>();
        
            existingColumnsMinedTransitions = new List<IColumn>();
        
            unionColumnsTransitions = new List<string>();
        
        
            // Transition fields are checked against the list that includes TRANSITION_ID, so the
            // mined TRANSITION_ID remains a real column on both sides.
            ProcessUnionFields(minedTransitionsTable, minedTransitions,
                ModelOnlyTransitionsFieldNames, existingColumnsMinedTransitions, unionColumnsTransitions, missingColumnsMoTransitions);
        
            // MODEL_ONLY is not a table field, so it is appended by hand after ProcessUnionFields;
            // both union sides supply it, false for mined rows and true for model-only rows.
            unionColumnsEvents.Add("MODEL_ONLY");
            unionColumnsTransitions.Add("MODEL_ONLY");

            // As for events, the model-only view sets TRANSITION_CONFORMANCE to 0, so its null
            // placeholder is removed.
            var missingColumnsMoTransitionsWithoutConformance = missingColumnsMoTransitions
                .Where(c => c.Alias?.Value != "TRANSITION_CONFORMANCE")
                .ToList();

            // Largest EVENT_ID in the process event log; model-only event ids are counted on from
            // it, so they avoid every id already present there.
            var maxEventId = (await _queryExecutor.QueryWarehouseAsync<long>(
                new SelectClause(
                    distinct: null,
                    columns: new[]
                    {
                        new ColumnExpression(new Ast.Max(process.EventLog.EventId.ColumnReferenceOrConstantNull()),
                            new ColumnAlias("max"))
                    },
                    from: new From(new TableName(process.EventLog.EventId.Table.Fqn)),
                    where: null,
                    groupBy: null,
                    with: null,
                    orderBy: null,
                    limit: null
                ), cancellationToken)).Single();

            // Largest TRANSITION_ID among mined transitions, used as the offset for model-only
            // transition ids.
            var maxTransitionId = (await _queryExecutor.QueryWarehouseAsync<long>(
                new SelectClause(
                    distinct: null,
                    columns: new[]
                    {
                        new ColumnExpression(
                            new Ast.Max(new ColumnReference(minedTransitions + ".TRANSITION_ID")),
                            new ColumnAlias("max"))
                    },
                    from: new From(new TableName(minedTransitions)),
                    where: null,
                    groupBy: null,
                    with: null,
                    orderBy: null,
                    limit: null
                ), cancellationToken)).Single();

            // Model-only events become a materialized table, while transitions below become only a
            // view; the events query draws its ids from a sequence that is dropped once the table
            // is written.
            await CreateIntermediateTableModelOnlyEventsQuery(processTables, iViewMoEventsName, missingColumnsMoEventsWithoutEventIdAndConformance, maxEventId, cancellationToken);
            await CreateIntermediateViewModelOnlyTransitionsQuery(processTables, iViewMoTransitionsName, missingColumnsMoTransitionsWithoutConformance, maxTransitionId, cancellationToken);
        }

        var iViewMinedEventsName = QueryConstants.QmPrefixed($"iview_{process.Id}_MINED_EVENTS");
        var iViewMinedTransitionsName = QueryConstants.QmPrefixed($"iview_{process.Id}_MINED_TRANSITIONS");

        // Create intermediate tables for mined tables
        await _queryExecutor.ExecuteWarehouseAdminCommandAsync(
            CreateIntermediateViewMinedObjectQuery(iViewMinedEventsName, minedEvents, existingColumnsMinedEvents), cancellationToken);

        // When the existing column lists are null, these views select every column of the mined
        // table.
        await _queryExecutor.ExecuteWarehouseAdminCommandAsync(
            CreateIntermediateViewMinedObjectQuery(iViewMinedTransitionsName, minedTransitions, existingColumnsMinedTransitions), cancellationToken);

        // For Directly Follows the model-only view names passed here are never created; the method
        // returns before it would read them.
        await CreateEnrichedMinedObjectTableQuery(iViewMinedEventsName, iViewMoEventsName, processTables.MinedEvents, isDirectlyFollows, unionColumnsEvents, cancellationToken);
        await CreateEnrichedMinedObjectTableQuery(iViewMinedTransitionsName, iViewMoTransitionsName, processTables.MinedTransitions, isDirectlyFollows, unionColumnsTransitions, cancellationToken);

        return qmDetailsDto;
    }

    /// <summary>
    /// Creates the sequence, writes a transient columnstore table of model-only events, then drops
    /// the sequence. Each row keeps all columns of the model-only table and adds the null
    /// placeholders, a generated EVENT_ID, EVENT_CONFORMANCE 0 and MODEL_ONLY true. Example: with
    /// maxEventId 500 and a sequence yielding 1, 2, 3, the rows get EVENT_IDs 501, 502, 503.
    /// </summary>
    private async Task CreateIntermediateTableModelOnlyEventsQuery(IProcessTables processTables, string viewName,
        List<ColumnExpression> missingColumns, long maxEventId, CancellationToken cancellationToken)
    {
        var tableName = QueryConstants.PmtPrefixed(processTables.ModelOnlyEvents);

        // Replacing the sequence on each call starts a fresh numbering for this process.
        await _queryExecutor.ExecuteWarehouseAdminCommandAsync(
            new CreateOrReplaceSequence(new SequenceName(EventIdSequenceName)), cancellationToken);

        // Written as a table rather than a view, so the sequence values are fixed now; a view
        // would call NEXTVAL on every read, after the sequence is gone.
        await _queryExecutor.ExecuteWarehouseAdminCommandAsync(
            new CreateOrReplaceTableFromQuery(
                new TableName(viewName),
                new SelectClause(
                    distinct: null,
                    columns:
                    [
                        new AliasColumnStar(new TableAlias(tableName)),
                        ..missingColumns,
                        new ColumnExpression(new Ast.Addition(new NextValue(new SequenceName(EventIdSequenceName)), new ConstantInteger(maxEventId)),
                            new ColumnAlias("EVENT_ID")),
                        new ColumnExpression(new ConstantInteger(0), new ColumnAlias("EVENT_CONFORMANCE")),
                        new ColumnExpression(new Ast.Cast(new ConstantInteger(1), new DataTypeBoolean()),
                            new ColumnAlias("MODEL_ONLY"))
                    ],
                    from: new From(new TableName(tableName)),
                    where: null,
                    groupBy: null,
                    with: null,
                    orderBy: null,
                    limit: null
                ),
                ReplaceMode.Replace,
                TransientMode.Transient,
                IndexMode.ColumnStore),
            cancellationToken);

        await _queryExecutor.ExecuteWarehouseAdminCommandAsync(
            new DropSequence(new SequenceName(EventIdSequenceName)),
            cancellationToken);
    }

    /// <summary>
    /// Creates a view over the model-only transitions table holding TRANSITION_ID shifted by
    /// maxTransitionId, the fixed model-only columns, the null placeholders, TRANSITION_CONFORMANCE
    /// 0 and MODEL_ONLY true. Example: a model-only row with TRANSITION_ID 4 and maxTransitionId
    /// 1200 comes out as 1204. The ids come from the table itself and need no sequence, so a view
    /// is enough here.
    /// </summary>
    private async Task CreateIntermediateViewModelOnlyTransitionsQuery(IProcessTables processTables, string viewName,
        List<ColumnExpression> missingColumns, long maxTransitionId, CancellationToken cancellationToken)
    {
        var tableName = QueryConstants.PmtPrefixed(processTables.ModelOnlyTransitions);

        await _queryExecutor.ExecuteWarehouseAdminCommandAsync(
            new CreateOrReplaceViewFromQuery(
                new TableName(viewName),
                new SelectClause(
                    distinct: null,
                    columns:
                    [
                        new ColumnExpression(
                            new Ast.Addition(new ColumnReference(tableName + ".TRANSITION_ID"),
                                new ConstantInteger(maxTransitionId)),
                            new ColumnAlias("TRANSITION_ID")),
                        .. ModelOnlyTransitionsFieldNamesWithoutTransitionId
                            .Select(c =>
                                new ColumnExpression(new ColumnReference(tableName + "." + c), null)),
                        .. missingColumns,
                        new ColumnExpression(new ConstantInteger(0), new ColumnAlias("TRANSITION_CONFORMANCE")),
                        new ColumnExpression(new Ast.Cast(new ConstantInteger(1), new DataTypeBoolean()),
                            new ColumnAlias("MODEL_ONLY"))
                    ],
                    from: new From(new TableName(tableName)),
                    where: null,
                    groupBy: null,
                    with: null,
                    orderBy: null,
                    limit: null
                ),
                ReplaceMode.Replace),
            cancellationToken);
    }

    // Combine mined and model only tables into one enriched table.
    private async Task CreateEnrichedMinedObjectTableQuery(string intermediateMinedObjects, string intermediateModelOnlyObjects,
            string unprefixedTableName, bool isDirectlyFollows, List<string> unionColumns,
            CancellationToken cancellationToken)
    {
        // The final table takes the QmPrefixed form of the unprefixed mined table name and is
        // rewritten in full on each run through ReplaceMode.Replace.
        var tableName = QueryConstants.QmPrefixed(unprefixedTableName);

        if (isDirectlyFollows)
        {
            // In Directly Follows miner, modeled objects and mined objects are the same. The model-only only adds a dummy column.
            // We can just skip reading the model-only view and reading from it again.
            await _queryExecutor.ExecuteWarehouseAdminCommandAsync(
                new CreateOrReplaceTableFromQuery(
                    new TableName(tableName),
                    new SelectClause(
                        distinct: null,
                        columns: new[] { new AliasColumnStar( new TableAlias(intermediateMinedObjects)) },
                        from: new From(new TableName(intermediateMinedObjects)),
                        where: null,
                        groupBy: null,
                        with: null,
                        orderBy: null,
                        limit: null
                    ),
                    ReplaceMode.Replace,
                    TransientMode.Transient,
                    IndexMode.ColumnStore),
                cancellationToken);

            return;
        }

        // Alias of the common table expression holding the union, read back with a star select.
        var head = "union_mined_model_only_objs";
        // Both selects list the same names in the same order, because the union pairs columns by
        // position; the model-only intermediates carry every name through the null placeholders
        // and the explicitly added columns.
        var columnsMined = unionColumns.Select(c => ToColumnExpression(intermediateMinedObjects, c)).ToList();
        var columnsModelOnly = unionColumns.Select(c => ToColumnExpression(intermediateModelOnlyObjects, c))
            .ToList();

        // Writes a transient columnstore table holding the rows of both intermediates, with
        // MODEL_ONLY telling mined rows and model-only rows apart.
        await _queryExecutor.ExecuteWarehouseAdminCommandAsync(
            new CreateOrReplaceTableFromQuery(
                new TableName(tableName),
                new SelectClause(
                    distinct: null,
                    columns: new IColumn[] { new ColumnStar() },
                    from: new From(new TableAlias(head)),
                    where: null,
                    groupBy: null,
                    with: new With(new List<CommonTableExpression>
                    {
                        new(new TableAlias(head),
                            new UnionList(new List<ISelect>
                            {
                                new SelectClause(
                                    distinct: null,
                                    columns: columnsMined.ToArray(),
                                    from: new From(new TableName(intermediateMinedObjects)),
                                    where: null,
                                    groupBy: null,
                                    with: null,
                                    orderBy: null,
                                    limit: null),
                                new SelectClause(
                                    distinct: null,
                                    columns: columnsModelOnly.ToArray(),
                                    from: new From(new TableName(intermediateModelOnlyObjects)),
                                    where: null,
                                    groupBy: null,
                                    with: null,
                                    orderBy: null,
                                    limit: null)
                            }))
                    }),
                    orderBy: null,
                    limit: null
                ),
                ReplaceMode.Replace,
                TransientMode.Transient,
                IndexMode.ColumnStore),
            cancellationToken);
    }
}
