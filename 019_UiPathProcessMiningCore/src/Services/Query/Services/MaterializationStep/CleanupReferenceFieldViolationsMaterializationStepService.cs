/*
 * Removes rows and blanks values whose references point at missing records by putting a cleaned
 * view over each affected table and pointing that table's FQN at the view. Execute first gathers
 * cleanup details for each table. Foreign keys flagged as broken have their values set to NULL.
 * Process-level checks (events without cases, cases without events, transitions and model-only
 * tables) drop whole rows. Cases and events tables are handled first, and each view is built
 * against an app model rebuilt from the FQN map as updated so far. The returned DTO carries the
 * redirected FQN map.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Common;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Execution;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

public class CleanupReferenceFieldViolationsMaterializationStepService : IMaterializationStepService
{
    private readonly IQueryExecutor _queryExecutor;
    private readonly IAppModelProviderService _appModelProviderService;
    /// <summary>
    /// Supplies the broken foreign keys and the flags that select which process-level row checks
    /// run; it is only read here.
    /// </summary>
    private readonly ValidateReferenceFieldDataContext _referenceFieldData;

    public CleanupReferenceFieldViolationsMaterializationStepService(IQueryExecutor queryExecutor, IAppModelProviderService appModelProviderService, ValidateReferenceFieldDataContext referenceFieldData)
    {
        _queryExecutor = queryExecutor;
        _appModelProviderService = appModelProviderService;
        _referenceFieldData = referenceFieldData;
    }

    public async Task<MaterializationDetailsDto> Execute(IMaterializationContext context, CancellationToken cancellationToken)
    {
        var application = _appModelProviderService.FromDto(context.AppModelDto,
            new AppModelDetails(context.QmDetailsDto), context.MaterializeMode.HasFlag(MaterializeMode.Prepare));
        // Multi-process apps are returned unchanged, and no views are created for them.
        if (application.SupportsMultiProcess)
        {
            return context.QmDetailsDto;
        }
        // Map from table id to FQN that is shared by all iterations; it is rewritten as views are
        // created and returned at the end.
        var tableFqns = context.QmDetailsDto.GetTableFqns();
        foreach (var process in application.Processes)
        {
            var caseTable = process.CaseIdentifier.Table;
            var eventsTable = process.EventLog.EventLogTable;
            // Each flagged foreign key becomes a nullify entry on its own table. Grouping by table
            // id yields one TableCleanupDetails per table, so the ToDictionary keys are unique.
            var cleanupDetails = _referenceFieldData.ForeignKeysWithBrokenReferences
                .GroupBy(
                    field => field.Table.Id,
                    field => new FieldReferenceDetails(field.Id, field.Reference.Id),
                    (tableId, fieldRefs) => new TableCleanupDetails(application, tableId, fieldRefs))
                .ToDictionary(
                    tableCleanupDetails => tableCleanupDetails.TableId);

            // All row-deletion checks compare against the case primary key, so they are skipped
            // when the case table has none.
            if (caseTable.PrimaryKey != null)
            {
                if (_referenceFieldData.EventsWithoutCases)
                {
                    AppendProcessTableCleanupDetails(application, cleanupDetails, eventsTable.GetCaseReferenceField(process), caseTable.PrimaryKey);
                }
                
                // This check and the two model-only checks below are skipped when the mode equals
                // Prepare, and each also needs its table to be present.
                if (_referenceFieldData.EventsWithoutCases &&
                    process.Transitions != null &&
                    context.MaterializeMode != MaterializeMode.Prepare)
                {
                    AppendProcessTableCleanupDetails(application, cleanupDetails, process.Transitions.CaseId, caseTable.PrimaryKey);
                }
                
                if (_referenceFieldData.ModelOnlyEventsWithoutCase &&
                    process.EventLogModelOnly.Table != null &&
                    context.MaterializeMode != MaterializeMode.Prepare)
                {
                    AppendProcessTableCleanupDetails(application, cleanupDetails, process.EventLogModelOnly.Table.GetCaseReferenceField(process), caseTable.PrimaryKey);
                }

                if (_referenceFieldData.ModelOnlyEventsWithoutCase &&
                    process.TransitionsModelOnly.Table != null &&
                    context.MaterializeMode != MaterializeMode.Prepare)
                {
                    AppendProcessTableCleanupDetails(application, cleanupDetails, process.TransitionsModelOnly.Table.GetCaseReferenceField(process), caseTable.PrimaryKey);
                }
                
                // Reverse check: a case row is kept only if some event row carries its case id.
                if (_referenceFieldData.CasesWithoutEvents)
                {
                    AppendProcessTableCleanupDetails(application, cleanupDetails, caseTable.PrimaryKey, eventsTable.GetCaseReferenceField(process));
                }
            }
            // Cases and events tables go first, so the existence checks of the other tables, built
            // against the refreshed FQN map, read the cleaned cases and events views.
            var tables = cleanupDetails.Values
                .OrderBy(details => details.IsCasesOrEventsTable() ? 0 : 1);
            foreach (var tableCleanupDetails in tables)
            {
                var viewName = QueryConstants.QmPrefixed($"{context.MaterializeMode}_refclean__{tableCleanupDetails.TableId}");
                // The app model is rebuilt on each iteration from the current tableFqns, so fields
                // resolve to views created by earlier iterations.
                var updatedApp = _appModelProviderService.FromDto(context.AppModelDto,
                    new AppModelDetails(context.QmDetailsDto with {
                        TableFqns = tableFqns
                    }), context.MaterializeMode.HasFlag(MaterializeMode.Prepare));
                    
                await _queryExecutor.ExecuteWarehouseAdminCommandAsync(new CreateOrReplaceViewFromQuery(
                    new TableName(viewName),
                    CleanedSelectClause(tableCleanupDetails, updatedApp),
                    ReplaceMode.Replace
                ), cancellationToken);
                // Later lookups of this table, in this loop and in the returned DTO, go to the
                // cleaned view.
                tableFqns[tableCleanupDetails.TableId] = viewName;
            }
        }
        return context.QmDetailsDto with
        {
            TableFqns = tableFqns
        };
    }

    /// <summary>
    /// Adds a row-deletion rule: rows of the field's table are kept only where the field matches
    /// some value of the reference. A new details object is created when the table has none yet and
    /// is written back, because GetValueOrDefault does not insert it.
    /// </summary>
    private static void AppendProcessTableCleanupDetails(AppModel application, Dictionary<string, TableCleanupDetails> cleanupDetailsDict, IField field, IField reference)
    {
        var cleanupDetails = cleanupDetailsDict.GetValueOrDefault(field.Table.Id, new TableCleanupDetails(application, field.Table.Id));
        cleanupDetails.MissingReferencesToDelete = cleanupDetails.MissingReferencesToDelete
            .Append(new FieldReferenceDetails(field.Id, reference.Id));
        cleanupDetailsDict[field.Table.Id] = cleanupDetails;
    }

    /// <summary>
    /// Builds SELECT of the plain columns plus the blanked referring columns FROM the table WHERE
    /// every delete rule finds its referred row.
    /// </summary>
    private static SelectClause CleanedSelectClause(TableCleanupDetails details, AppModel application)
    {
        var table = application.Tables[details.TableId];
        // Columns that get blanked are left out of the plain column list and re-added below as
        // CASE expressions, so each DbId appears once.
        var columnsThatWillBeFixed = details.MissingReferencesToNullify.Select(refDetails => refDetails.UpdatedReferringField(application).DbId).ToHashSet();
        var columns = table.ColumnFields.Values.Where(field => field.Exists).DistinctBy(field => field.DbId).Where(field => !columnsThatWillBeFixed.Contains(field.DbId)).Select(field => new ColumnExpression(field.ToColumnReference)).ToList();
        // Grouping by referring column gives one CASE expression per column, even when that column
        // has several broken references.
        columns.AddRange(details.MissingReferencesToNullify.GroupBy(reference => reference.UpdatedReferringField(application).Column).Select(refDetailsList => NullifiedMissingReferencesColumnExpression(application, refDetailsList)));
        var where = new Where(new AndNode(details.MissingReferencesToDelete.Select(refDetails => RecordExistsInReferredTableCondition(application, refDetails)).ToList()));
        return new SelectClause(null, columns, new From(new TableName(table.Fqn)), where);
    }

    /// <summary>
    /// Produces EXISTS (SELECT 1 FROM referred table WHERE referred column = referring column),
    /// with both fields resolved against the given model so the referred table's current FQN is
    /// used.
    /// </summary>
    private static Exists RecordExistsInReferredTableCondition(AppModel updatedApp, FieldReferenceDetails refDetails)
    {
        return new Exists(new SelectClause(null, [new ColumnExpression(new ConstantInteger(1))],
            new From(new TableName(refDetails.UpdatedReferredField(updatedApp).Table.Fqn)),
            new Where(new BooleanOperatorEqual(
                refDetails.UpdatedReferredField(updatedApp).ColumnReferenceOrConstantNull(),
                refDetails.UpdatedReferringField(updatedApp).ColumnReferenceOrConstantNull()))));
    }

    /// <summary>
    /// Keeps the column value only when all of its references resolve, and otherwise yields NULL.
    /// Example: if column X refers to both A and B, it keeps its value only when matching rows
    /// exist in A and in B; a miss in either gives NULL. The result is aliased with the group's
    /// column key.
    /// </summary>
    private static ColumnExpression NullifiedMissingReferencesColumnExpression(AppModel updatedApp, IGrouping<ColumnId, FieldReferenceDetails> refDetails)
    {
        var updatedReferringField = refDetails.First().UpdatedReferringField(updatedApp);
        var columnExpression = updatedReferringField.ColumnReferenceOrConstantNull();
        return new ColumnExpression(
            new CaseWhen([
                    new ConditionAndValue(
                        new AndNode(refDetails
                            .Select(refDetail => RecordExistsInReferredTableCondition(updatedApp, refDetail)).ToList()),
                        columnExpression)
                ],
                new ConstantNull()),
            new ColumnAlias(refDetails.Key));
    }
    
    /// <summary>
    /// Stores only ids and resolves fields against whichever app model is passed in, so the table
    /// FQNs reflect the views created so far.
    /// </summary>
    private sealed record FieldReferenceDetails(FieldId ReferringFieldId, FieldId ReferredFieldId)
    {
        public ColumnField UpdatedReferredField(AppModel updatedApp) =>
            updatedApp.ColumnFields()[ReferredFieldId];
        
        /// <summary>
        /// Throws InvalidOperationException when the referring id names a field that is not a
        /// ColumnField.
        /// </summary>
        public ColumnField UpdatedReferringField(AppModel updatedApp) =>
            updatedApp.Fields[ReferringFieldId] as ColumnField 
            ?? throw new InvalidOperationException($"Field with id {ReferringFieldId} is not a ColumnField");
    }
    
    private sealed record TableCleanupDetails
    {
        public TableCleanupDetails(AppModel application, string tableId, IEnumerable<FieldReferenceDetails>? missingReferencesToNullify = null, IEnumerable<FieldReferenceDetails>? missingReferencesToDelete = null)
        {
            Application = application;
            TableId = tableId;
            // Property initializers run before this body, so a null argument keeps the empty list
            // from the initializer.
            MissingReferencesToNullify = missingReferencesToNullify ?? MissingReferencesToNullify;
            MissingReferencesToDelete = missingReferencesToDelete ?? MissingReferencesToDelete;
        }

        public string TableId { get; }
        public IEnumerable<FieldReferenceDetails> MissingReferencesToNullify { get; } = new List<FieldReferenceDetails>();
        /// <summary>
        /// Settable because AppendProcessTableCleanupDetails replaces it with a lazily appended
        /// sequence.
        /// </summary>
        public IEnumerable<FieldReferenceDetails> MissingReferencesToDelete { get; set; } = new List<FieldReferenceDetails>();
        private AppModel Application { get; }

        /// <summary>
        /// Checks the table id against every process of the model this instance was created with.
        /// </summary>
        public bool IsCasesOrEventsTable()
        {
            return Application.Processes.Any(p => TableId == p.EventLog.EventLogTable.Id || TableId == p.CaseIdentifier.Table.Id);
        }
    }
}
