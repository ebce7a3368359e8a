/*
 * Rebuilds the Metadata_Model warehouse table, which holds one row per physical column and per
 * calculated field of the app model. The app model is loaded with the context's details, and its
 * tables are announced through message reporting. A single CREATE OR REPLACE statement then
 * selects from a union of per-field select clauses. FieldAggregationUtils builds each clause from
 * a text label, a value expression, an exists flag and a source table. The context's details are
 * returned unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.MessageReporting;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Construction;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

public class MetadataMaterializationStepService(IQueryExecutor queryExecutor, IAppModelProviderService appModelProviderService, IMessageReportingService messages) : IMaterializationStepService
{
    public async Task<MaterializationDetailsDto> Execute(IMaterializationContext context, CancellationToken cancellationToken)
    {
        messages.Report(UserInformation.CreatingTableIfNotExists,
                new Dictionary<string, string> { { "TableName", "Metadata_Model" } });

        var application = appModelProviderService.FromDto(context.AppModelDto, new AppModelDetails(context.QmDetailsDto, null), false);
        // The loop only reports progress; the table itself is written in one statement below.
        foreach (var (apptableId, table) in application.Tables)
        {
            messages.Report(UserInformation.SavingModelForTable,
                new Dictionary<string, string> { { "TableName", table.Fqn } });
        }

        // Holds keys of the form table.column, and decides each database column's exists flag, 1
        // or 0, in the union.
        var existingFields = context.QmDetailsDto.GetExistingColumns(application);

        // Maps each calculated field to a pair: the value expression (Item1) and the table it is
        // read from (Item2). Both the value and the exists count below use Item1.
        var calculatedFieldSubQueries = FieldAggregationUtils.GetCalculatedFieldSourceSubQueries(application, application.Fields.Values.OfType<CalculatedField>().ToList());

        // Each database column becomes a tuple of table key, physical name, column, data type and
        // exists flag. The physical name is the TableFqns entry for the key, or the key itself
        // when TableFqns is null or lacks it. For example, key Cases mapped to S.Cases with column
        // Amount gives label Cases.Amount reading S.Cases.Amount. Calculated fields are labelled
        // Id[SettingsHash] and count as existing when the count of their value is above 0. Replace
        // mode rewrites the whole table on each run.
        await queryExecutor.ExecuteWarehouseAdminCommandAsync(
            new CreateOrReplaceTableFromQuery(
                new TableName("Metadata_Model"),
                new SelectClause(
                    distinct: null,
                    columns:
                    [
                        new ColumnStar(),
                    ],
                    from: new From(new TableAlias("union")),
                    where: null,
                    groupBy: null,
                    with: new With(
                        CommonTableExpressions:
                        [
                            new CommonTableExpression(new TableAlias("union"), new UnionList(
                                context.QmDetailsDto.GetDatabaseColumns()
                                        .SelectMany(x => x.Value.Select(y => (x.Key, context.QmDetailsDto.TableFqns?.TryGetValue(x.Key, out var name) ?? false ? name : x.Key, y.Column, y.DataType, existingFields.Contains($"{x.Key}.{y.Column}"))))
                                        .Select(x => FieldAggregationUtils.GetMinMaxExistsSelectClause(
                                            new Cast(
                                                new ConstantText($"{x.Item1}.{x.Item3}"),
                                                new DataTypeText(512u)
                                            ),
                                            new ColumnReference($"{x.Item2}.{x.Item3}"),
                                            new ConstantInteger(x.Item5 ? 1 : 0),
                                            new TableName(x.Item2),
                                            x.Item4, x.Item5))
                                .Union(application.Fields.Values.OfType<CalculatedField>()
                                        .Select(field => FieldAggregationUtils.GetMinMaxExistsSelectClause(
                                                new Cast(
                                                    new ConstantText($"{field.Id}[{field.SettingsHash}]"),
                                                    new DataTypeText(512u)
                                                ),
                                                calculatedFieldSubQueries[field].Item1,
                                                new IfNode(
                                                    new BooleanOperatorGreater(new Count(calculatedFieldSubQueries[field].Item1), new ConstantInteger(0)),
                                                    new ConstantInteger(1),
                                                    new ConstantInteger(0)
                                                ),
                                                calculatedFieldSubQueries[field].Item2,
                                                field.DatabaseType, field.Exists)).ToList()
                                ).ToList())
                            )
                        ]
                    ),
                    orderBy: null,
                    limit: null),
                Replace: ReplaceMode.Replace,
                Transient: TransientMode.None,
                IndexMode: IndexMode.None),

            cancellationToken);

        // The details are not modified here; this step only writes to the warehouse.
        return context.QmDetailsDto;
    }
}
