/*
 * Checks the primary key of each relevant table for duplicates by comparing its distinct count
 * with its total count. When at least 90% of the keys are distinct, it warns and creates a view
 * that keeps one row per key value. It then points the table's entry in the returned table FQN map
 * at that view. A table with more duplicates is reported as an error. After all tables have been
 * checked, a validation exception is thrown if any table had an error.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Services.MessageReporting;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Ast.Transform;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

public class HandleDuplicatePrimaryKeyMaterializationStepService : IMaterializationStepService
{
    private readonly IQueryExecutor _queryExecutor;

    private readonly IAppModelProviderService _appModelProviderService;

    private readonly IMessageReportingService _messages;

    public HandleDuplicatePrimaryKeyMaterializationStepService(IQueryExecutor queryExecutor, IAppModelProviderService appModelProviderService, IMessageReportingService messages)
    {
        _queryExecutor = queryExecutor;
        _appModelProviderService = appModelProviderService;
        _messages = messages;
    }

    public async Task<MaterializationDetailsDto> Execute(IMaterializationContext context, CancellationToken cancellationToken)
    {
        var application = _appModelProviderService.FromDto(context.AppModelDto, new(context.QmDetailsDto), internalPmtFieldsOptional: false);
        // This maps table id to the warehouse object that later steps read. Entries are replaced
        // below for tables that get a de-duplicated view.
        var tableFqns = context.QmDetailsDto.GetTableFqns();
        var wasAnyError = false;

        foreach (var table in application.Tables.Values)
        {
            // Tables without a primary key, tables deleted from the data model and event log
            // tables are never checked.
            if (table.PrimaryKey == null || table.IsDeletedFromDataModel || table.IsEventLogTable) continue;
            // In a single-process app, Single() throws unless there is exactly one process. That
            // process's transitions table is skipped.
            if (!application.SupportsMultiProcess && table == application.Processes.Single().Transitions?.TransitionsTable) continue;
            var from = new From(new TableName(table.Fqn));
            // One query returns a single row holding COUNT(DISTINCT key) and COUNT(key). SQL
            // counts skip nulls, so null keys affect neither figure.
            var (distinct, count) = (await _queryExecutor.QueryWarehouseAsync<(int, int)>(new SelectClause(
                null,
                new[]
                {
                    new ColumnExpression(
                        new CountDistinct(table.PrimaryKey.ColumnReferenceOrConstantNull()),
                        new ColumnAlias("Distinct")),
                    new ColumnExpression(
                        new Count(table.PrimaryKey.ColumnReferenceOrConstantNull()),
                        new ColumnAlias("Count"))
                },
                from
            ), cancellationToken)).Single();
            // Equal counts mean there are no duplicates. This includes an empty table, where both
            // counts are zero, so the division below never runs with a zero count.
            if (count == distinct)
            {
                continue;
            }

            // Example: 1000 keys with 950 distinct gives 0.95, which leads to a warning with Count
            // 50 and a de-duplicated view. With 800 distinct the ratio is 0.8, which is an error.
            var distinctPercentage = (float)distinct / count;

            if (distinctPercentage < 0.9)
            {
                _messages.Report(UserError.ManyDuplicatePrimaryKeys, new Dictionary<string, string>
                {
                    { "TableName", table.Id },
                });
                // The loop goes on, so every remaining table is still checked and reported before
                // the exception.
                wasAnyError = true;
            }
            else
            {
                _messages.Report(UserWarning.SomeDuplicatePrimaryKeys, new Dictionary<string, string>
                {
                    { "TableName", table.Id },
                    { "Count", (count - distinct).ToString(CultureInfo.InvariantCulture) },
                });

                // Only fields that exist are copied, so the view has exactly these columns.
                var tableFields = table.ColumnFields.Values.Where(field => field.Exists).ToList();
                var viewName = QueryConstants.QmPrefixed("uniq_pks_" + table.Id);
                var subQuery = QueryConstants.InternalName("subquery");
                var indexField = QueryConstants.InternalName("index");
                var tableName = new TableName(viewName);
                // The CTE selects the fields plus ROW_NUMBER() partitioned by the key, aliased as
                // index. This numbers the rows within each key group starting at 1. When the key
                // field does not exist, no ordering is given.
                var with = new With(
                    new CommonTableExpression(
                        new TableAlias(subQuery),
                        new SelectClause(
                            null,
                            tableFields
                                .Select(f => new ColumnExpression(f.ToColumnReference, null))
                                .Append(new ColumnExpression(new Over(
                                    new RowNumber(),
                                    PartitionBy: new OverPartitionBy(table.PrimaryKey.ColumnReferenceOrConstantNull()),
                                    OrderBy: table.PrimaryKey.Exists
                                        ? new OrderBy(table.PrimaryKey.ToColumnReference)
                                        : null
                                ), new ColumnAlias(indexField)))
                                .ToList(),
                            new From(new TableName(table.Fqn))
                        )
                    )
                );

                // The view keeps only rows whose index is 1, which is one row per key value. It
                // lists the fields without the index column.
                var view = new CreateOrReplaceViewFromQuery(
                    tableName,
                    new SelectClause(
                        null,
                        tableFields
                            .Select(f => new ColumnExpression(new ColumnReference($"{subQuery}.{f.Column}"), null))
                            .ToList(),
                        new From(new TableAlias(subQuery)),
                        new(new BooleanOperatorEqual(new ConstantInteger(1), new ColumnReference(subQuery + "." + indexField))),
                        null,
                        with
                    ),
                    ReplaceMode.Replace
                );
                await _queryExecutor.ExecuteWarehouseAdminCommandAsync(view, cancellationToken);
                // Repointing the entry at the view makes later steps read the de-duplicated rows
                // instead of the source table.
                tableFqns[table.Id] = viewName;
            }
        }

        if (wasAnyError) throw new QueryMaterializationValidationFailedException("One or more tables had data errors. Please refer to the log for details.");

        return context.QmDetailsDto with
        {
            TableFqns = tableFqns,
        };
    }
}
