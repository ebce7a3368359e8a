/*
 * Rewrites count-distinct aggregations as sums by materializing helper columns in warehouse views.
 * DetermineOptimizationHints first adds automatic per-process hints and their extra numeric fields
 * to the materialization details, and the app model is rebuilt from that result. Execute then
 * groups the resulting optimizations by the table of their replacement field. For each table it
 * creates or replaces a prefixed view holding the table's existing columns plus one 0/1-style
 * marker column per replacement. It then points that table's FQN at the view and registers the new
 * columns as existing Number columns.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Apps.Optimizations;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Extensions;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

public class CountDistinctToSumMaterializationStepService : IMaterializationStepService
{
    private readonly IQueryExecutor _queryExecutor;
    private readonly IAppModelProviderService _appModelProviderService;

    public CountDistinctToSumMaterializationStepService(IQueryExecutor queryExecutor, IAppModelProviderService appModelProviderService)
    {
        _queryExecutor = queryExecutor;
        _appModelProviderService = appModelProviderService;
    }

    /// <summary>
    /// The returned details carry the rewritten TableFqns, so later steps read the views instead of
    /// the base tables.
    /// </summary>
    public async Task<MaterializationDetailsDto> Execute(IMaterializationContext context, CancellationToken cancellationToken)
    {
        var qmDetailsDto = DetermineOptimizationHints(context);
        // The model is built from the hint-enriched details rather than context.QmDetailsDto, so
        // its Optimizations and fields include the automatic count2sum replacements.
        var application = _appModelProviderService.FromDto(context.AppModelDto, new AppModelDetails(qmDetailsDto, null));

        var tableFqns = qmDetailsDto.GetTableFqns();

        // Create utility views that holds the count distinct to sums
        var optimizationsPerTable =
            application.Optimizations.OfType<OptimizationReplaceCountDistinctWithSum>().DistinctBy(o => o.ReplacementArgument).GroupBy(o => o.ReplacementArgument.Table);
        // DistinctBy keeps one optimization per replacement field before grouping. Hints that
        // share a field, such as the node-id hint reusing count2sum_activity, yield a single view
        // column.
        foreach (var optimizations in optimizationsPerTable)
        {
            var table = optimizations.Key;
            var newColumns = optimizations.Select(o => o.ReplacementArgument).OfType<ColumnField>();
            // Replacement columns are excluded here because the view computes them below. Columns
            // that do not exist physically are skipped, since selecting them from the base table
            // would fail.
            var otherColumns = table.ColumnFields.Values.Except(newColumns).Where(f => f.Exists);
            var viewName = QueryConstants.QmPrefixed($"count2sum_{table.Id}");
            var createView = new CreateOrReplaceViewFromQuery(
                new TableName(viewName),
                new SelectClause(
                    null,
                    otherColumns.Select(field => new ColumnExpression(field.ToColumnReference, null))
                        .Union(optimizations.Select(o => GetReplacementColumnAst(o)).OfType<ColumnExpression>())
                        .ToList(),
                    new From(new TableName(table.Fqn))));

            // The view must exist before the table FQN is redirected to it below.
            await _queryExecutor.ExecuteWarehouseAdminCommandAsync(createView, cancellationToken);

            // Replaces the base table FQN for this table id, so every later query on the table
            // hits the view.
            tableFqns[table.Id] = viewName;

            // Marks the new columns as existing, typed Number, so the rewritten sum aggregations
            // can reference them.
            qmDetailsDto = qmDetailsDto with
                           {
                               ExistingFields = qmDetailsDto.GetExistingColumns(application).Concat(newColumns.Select(f => f.DbId)).ToHashSet(),
                               DatabaseColumns = qmDetailsDto.MergeDatabaseColumns(newColumns, x => x.Table.Id,
                                   x => new DatabaseColumnDto(x.Column, x.Id, ColumnDataType.Number))
                           };
        }

        return qmDetailsDto with
               {
                   TableFqns = tableFqns,
               };
    }

    /// <summary>
    /// Builds IF(pk = MIN(pk) OVER (PARTITION BY groupBy..., origField), 1, NULL). Exactly one row
    /// per distinct combination gets 1, so SUM over a group equals COUNT DISTINCT of origField.
    /// Example: rows pk 1,2,3 with activity A and cases c1,c1,c2 give 1,NULL,1, which sums to 2
    /// distinct cases.
    /// </summary>
    private static ColumnExpression? GetReplacementColumnAst(OptimizationReplaceCountDistinctWithSum optimization)
    {
        var table = optimization.ReplacementArgument.Table;
        var origField = optimization.OriginalArgument;
        if (table != origField.Table)
        {
            // When the counted field lives in another table, the partition needs a column local to
            // this table: a reference field pointing at it, else the hint's foreign key, else the
            // call fails.
            origField = table.Fields.Values.OfType<ReferenceField>().FirstOrDefault(f => f.Reference == origField)
                ?? optimization.ForeignKey
                ?? throw new ArgumentException("Original argument or foreign key is not a field in the replacement table.");
        }

        // The MIN-over-partition trick needs a unique, existing primary key to pick one
        // representative row.
        if (table.PrimaryKey is not { Exists: true })
            throw new BadProcessAppModelException(ErrorMessageKeys.MissingPrimaryKey, ("table", table.Id));

        var optField = optimization.ReplacementArgument;
        // A null result is dropped by the OfType filter in Execute, so that optimization adds no
        // view column.
        if (optField is null) return null;
        
        return new ColumnExpression(
            new IfNode(
                new BooleanOperatorEqual(
                    table.PrimaryKey.ToColumnReference,
                    new Over(
                        new Min(table.PrimaryKey.ToColumnReference),
                        new OverPartitionBy(optimization.GroupBy.Append(origField).Select(NonNullFields.ColumnReferenceOrConstantNull).ToList()
                        ),
                        null)),
                new ConstantInteger(1),
                new ConstantNull()),
            new ColumnAlias(optField.Column));
    }

    /// <summary>
    /// Produces the details used by Execute: automatic hints for every process and user hints
    /// targeting a transitions table, plus one numeric extra field per automatic hint.
    /// </summary>
    private MaterializationDetailsDto DetermineOptimizationHints(IMaterializationContext context)
    {
        var application = _appModelProviderService.FromDto(context.AppModelDto, new AppModelDetails(context.QmDetailsDto, null));
        var automaticOptOne = new List<OptimizationHintReplaceCountDistinctWithSumDto>();
        foreach (var process in application.Processes)
        {
            // Only the first process keeps unprefixed field names; later processes prefix with
            // their id to avoid name clashes.
            var pp = process == application.Processes.First() ? string.Empty : process.Id + "_";
            // Hints whose event log lacks a case id or node id become null and are removed by
            // OfType, so each process contributes three to five hints.
            var automaticOpt = new[]
                               {
                                   new OptimizationHintReplaceCountDistinctWithSumDto
                                   {
                                       OriginalArgument = process.CaseIdentifier.Id,
                                       ReplacementArgument = new FieldId(QueryConstants.QmPrefixed($"{pp}count2sum_activity")),
                                       GroupBy = [process.EventLog.Activity.Id],
                                       ForeignKey = process.EventLog.CaseId?.Id,
                                   },
                                   process.EventLog.CaseId is not { } eventLogCaseId
                                       ? null
                                       : new OptimizationHintReplaceCountDistinctWithSumDto
                                         {
                                             OriginalArgument = process.CaseIdentifier.Id,
                                             ReplacementArgument = new FieldId(QueryConstants.QmPrefixed($"{pp}count2sum_NodesNoGroup")),
                                             GroupBy = [],
                                             ForeignKey = eventLogCaseId.Id,
                                         },
                                   new OptimizationHintReplaceCountDistinctWithSumDto
                                   {
                                       OriginalArgument = process.CaseIdentifier.Id,
                                       ReplacementArgument = new FieldId(QueryConstants.QmPrefixed($"{pp}count2sum_EdgeNoGroup")),
                                       GroupBy = [],
                                       ForeignKey = process.Transitions.CaseId.Id
                                   },
                                   process.EventLog.NodeId is not { } nodeId
                                       ? null
                                       : new OptimizationHintReplaceCountDistinctWithSumDto
                                         {
                                             OriginalArgument = process.CaseIdentifier.Id,
                                             ReplacementArgument = new FieldId(QueryConstants.QmPrefixed($"{pp}count2sum_activity")), // We just need to reuse the activity count2sum field. We don't care about the node id count2sum. At least for now.s
                                             GroupBy = [nodeId.Id],
                                             ForeignKey = process.EventLog.CaseId?.Id,
                                         },
                                   new OptimizationHintReplaceCountDistinctWithSumDto
                                   {
                                       OriginalArgument = process.CaseIdentifier.Id,
                                       ReplacementArgument = new FieldId(QueryConstants.QmPrefixed($"{pp}count2sum_edge")),
                                       GroupBy = [process.EdgeFrom.Id, process.EdgeTo.Id],
                                       ForeignKey = process.Transitions.CaseId.Id
                                   },
                               }.OfType<OptimizationHintReplaceCountDistinctWithSumDto>().ToList();
            // Accumulates hints across processes in process order.
            automaticOptOne = [.. automaticOptOne, .. automaticOpt];
        }

        var extraFields = automaticOptOne.Select(po =>
        {
            // The extra field goes into the table of the first group-by field, or into the foreign
            // key's table when the hint has no grouping. Both empty-group hints set ForeignKey.
            var table = application.GetFieldChecked(po.GroupBy.Count > 0 ? po.GroupBy.First() : po.ForeignKey!.Value).Table.Id;
            return new ExtraFieldDto(table, new ColumnFieldDto(new ColumnId(po.ReplacementArgument!.Value), DataKind.Number));
        });

        var optimizations = automaticOptOne.ToList();
        // User-supplied hints are kept only when their replacement field belongs to some process's
        // transitions table.
        optimizations.AddRange(context.AppModelDto.OptimizationHints.OfType<OptimizationHintReplaceCountDistinctWithSumDto>()
            .Where(o => application.Processes.Select(p => p.Transitions.TransitionsTable).Contains(o.ToModel(application).ReplacementArgument.Table)));

        automaticOptOne = optimizations;
        
        // Union merges with any extra fields and hints already present, dropping duplicates by
        // equality.
        return context.QmDetailsDto with
               {
                   ExtraFields = context.QmDetailsDto.GetExtraFields().Union(extraFields).ToList(),
                   OptimizationHints = context.QmDetailsDto.GetOptimizationHints().Union(automaticOptOne).ToList()
               };
    }
}
