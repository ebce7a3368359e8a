/*
 * Adds integer-mapped replacement columns for selected source fields and records them in the
 * materialization details. Execute builds the app model and asks the subclass for the
 * replacements. It groups them by source table and folds each group into the details record in
 * turn, so each table sees the previous table's result. For tables that are not event-log tables,
 * it creates a view that left-joins the table to each mapping table and points the table's FQN at
 * that view. For every table it appends the new columns, extra fields, existing-field names,
 * optimization hints and database columns.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Apps.Optimizations;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Utils;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

public class QueryMaterializationValidationFailedException(string message) : Exception(message);

/// <summary>
/// Describes one source field, the mapping table joined to it, and the derived ids of its
/// replacement field and column.
/// </summary>
public abstract class FieldReplacementInfo(ColumnField sourceField, string mappingTable)
{
    /// <summary>
    /// Set once per instance, so NewColumnName stays the same for this instance. Two instances for
    /// the same field get different ids to pass to LimitedLengthColumnName.
    /// </summary>
    private readonly Guid _uniqueId = Guid.NewGuid();

    public FieldId SourceFieldId => sourceField.Id;
    public ColumnId SourceColumn => sourceField.Column;
    public Table SourceTable => sourceField.Table;
    public FieldId NewFieldId => new(QueryConstants.QmPrefixed($"int_mapped__{SourceFieldId}"));
    public string MappingTable => mappingTable;
    public ColumnId NewColumnName => new(Utils.LimitedLengthColumnName(SourceTable.Id, NewFieldId.Value, _uniqueId));
    public IExpression Reference => sourceField.ColumnReferenceOrConstantNull();
    public abstract ColumnFieldDto NewFieldDto { get; }
}

public class ReferenceFieldReplacementInfo(ReferenceField field, string mappingTable) : FieldReplacementInfo(field, mappingTable)
{
    /// <summary>
    /// The DTO is built from an id derived from the referenced field's id, with NewColumnName and
    /// NewFieldId passed alongside.
    /// </summary>
    public override ColumnFieldDto NewFieldDto => new ReferenceFieldDto(new FieldId(QueryConstants.QmPrefixed($"int_mapped__{@field.Reference.Id}")), NewColumnName, NewFieldId);
}

public class OrdinalFieldReplacementInfo(ColumnField sourceField, string mappingTable) : FieldReplacementInfo(sourceField, mappingTable)
{
    public override ColumnFieldDto NewFieldDto => new ColumnFieldDto(NewColumnName, DataKind.Ordinal, NewFieldId);
}

public abstract class ReplaceWithIntegerFieldOptimizationMaterializationServiceStepBase(IQueryExecutor queryExecutor, IAppModelProviderService appModelProviderService) : IMaterializationStepService
{
    /// <summary>
    /// An empty result leaves the details unchanged, because Execute then has no groups to apply.
    /// </summary>
    abstract protected Task<IReadOnlyCollection<FieldReplacementInfo>> DetermineFieldsAndCreateMapping(AppModel application, CancellationToken cancellationToken);
    abstract protected IEnumerable<ExtraFieldDto> ConvertToExtraFields(IEnumerable<FieldReplacementInfo> replacements);
    /// <summary>
    /// The same name for a table overwrites any earlier view, because the command uses
    /// ReplaceMode.Replace.
    /// </summary>
    abstract protected string GetViewName(Table table);

    public async Task<MaterializationDetailsDto> Execute(IMaterializationContext context, CancellationToken cancellationToken)
    {
        // Builds the model against the incoming details so subclasses resolve fields on the
        // current tables.
        var application = appModelProviderService.FromDto(context.AppModelDto, new AppModelDetails(context.QmDetailsDto, null), true);

        var fieldReplacements = await DetermineFieldsAndCreateMapping(application, cancellationToken);

        // GroupBy keeps the order in which each table first appears.
        var fieldReplacementsPerTable = fieldReplacements.GroupBy(x => x.SourceTable);

        var qmDetailsDto = context.QmDetailsDto;

        foreach (var replacements in fieldReplacementsPerTable)
        {
            // Each call receives the previous call's result, so the calls must run one after
            // another.
            qmDetailsDto = await ApplyReplacements(application, qmDetailsDto, replacements.Key, replacements.ToList(), cancellationToken);
        }

        return qmDetailsDto;
    }

    private async Task<MaterializationDetailsDto> ApplyReplacements(AppModel application, MaterializationDetailsDto qmDetailsDto,
        Table table, IReadOnlyCollection<FieldReplacementInfo> replacements, CancellationToken cancellationToken)
    {
        // The alias index must match the join alias built below. With two replacements, T0.Mapped
        // and T1.Mapped come from the first and second mapping tables.
        var extraColumns = replacements.Select((r, i) => new ColumnExpression(new ColumnReference($"T{i}.Mapped"), new ColumnAlias(r.NewColumnName)));

        var tableFqns = qmDetailsDto.GetTableFqns();

        // Event-log tables get no view, only the metadata updates below.
        if (!table.IsEventLogTable)
        {
            // Folds the replacements into nested joins: with two, the result is ((table LEFT JOIN
            // m0 AS T0 ON T0.Original = ref0) LEFT JOIN m1 AS T1 ON T1.Original = ref1). A left
            // join keeps rows with no mapping and leaves their mapped value null.
            var join = replacements.Select((r, i) => new { Replacement = r, Index = i }).Aggregate((ITableSource)new TableName(table.Fqn), (tableSource, i) =>
                new TableSourceJoin(
                    tableSource,
                    new TableNameWithAlias(new TableName(i.Replacement.MappingTable), new TableAlias($"T{i.Index}")),
                    JoinType.LeftOuter,
                    new BooleanOperatorEqual(new ColumnReference($"T{i.Index}.Original"), i.Replacement.Reference)
                )
            );

            // Selects every column of the original table plus one mapped column per replacement.
            var selectClause = new SelectClause(
                null!,
                new IColumn[]
                {
                    new AliasColumnStar(new TableAlias(table.Fqn)),
                }.Concat(extraColumns).ToList(), new From(join), null, null, null, null, null);

            var viewName = GetViewName(table);

            await queryExecutor.ExecuteWarehouseAdminCommandAsync(new CreateOrReplaceViewFromQuery(new TableName(viewName), selectClause, ReplaceMode.Replace), cancellationToken);
            // Later steps that look up this table's FQN read the view instead of the base table.
            tableFqns[table.Id] = viewName;
        }

        var newDatabaseColumns = new Dictionary<string, IReadOnlyCollection<DatabaseColumnDto>>
        {
            { table.Id, replacements.Select(r => new DatabaseColumnDto(r.NewColumnName, r.NewFieldId, ColumnDataType.Number)).ToList() }
        };

        // Returns a modified copy. ExistingFields gains "tableId.column" entries, and the merge
        // concatenates column lists when the table already has database columns.
        return qmDetailsDto with
        {
            ExtraFields = qmDetailsDto.GetExtraFields().Union(ConvertToExtraFields(replacements)).ToList(),
            ExistingFields = qmDetailsDto.GetExistingColumns(application).Concat(replacements.Select(r => $"{r.SourceTable.Id}.{r.NewColumnName}")).ToHashSet(),
            TableFqns = tableFqns,
            OptimizationHints = qmDetailsDto.GetOptimizationHints().Union(replacements.Select(r => new OptimizationStringToNumberDto
            {
                OriginalFieldId = r.SourceFieldId,
                ReplacementFieldId = r.NewFieldId,
                MappingTableName = r.MappingTable
            })).ToList(),
            DatabaseColumns = DictionaryMerge.Merge(qmDetailsDto.DatabaseColumns, newDatabaseColumns, (a, b) => [.. a, .. b])
        };
    }
}
