using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Services.MessageReporting;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

/// <summary>
/// Joins the deviations the process miner found per variation onto the cases of that variation:
/// a view with one row per case and deviation, whose CASE_ID references the process's case id, so
/// deviations link to the app's cases. Its fields get the ids the process's variation-deviations
/// definition looks up.
/// </summary>
public class JoinProcessMinerVariationDeviationsMaterializationStepService(
    IQueryExecutor queryExecutor,
    IAppModelProviderService appModelProviderService,
    IMessageReportingService messages) : IMaterializationStepService
{
    private static readonly ColumnId CaseId = new("CASE_ID");
    private static readonly ColumnId VariationId = new("VARIATION_ID");

    private static readonly ColumnFieldDto[] DeviationFields =
    [
        new(new ColumnId("DEVIATION_ID"), DataKind.Numeric),
        new(VariationId, DataKind.Numeric),
        new(new ColumnId("DEVIATION"), DataKind.Nominal),
        new(new ColumnId("DEVIATION_TYPE"), DataKind.Nominal),
        new(new ColumnId("DEVIATION_METADATA"), DataKind.Nominal),
        new(new ColumnId("ACCEPTED"), DataKind.Boolean),
    ];

    public static string QmInternalName(string entityName) => Utils.QmInternalName("jvd", entityName);

    public async Task<MaterializationDetailsDto> Execute(IMaterializationContext context, CancellationToken cancellationToken)
    {
        var application = appModelProviderService.FromDto(context.AppModelDto, new AppModelDetails(context.QmDetailsDto), true);
        var qmDetails = context.QmDetailsDto;
        // Each process has its own mined tables; the details of one process carry into the next.
        foreach (var process in application.Processes)
            qmDetails = await JoinVariationDeviations(application, qmDetails, process, application.ProcessTablesFactory(process.Id), cancellationToken);
        return qmDetails;
    }

    private async Task<MaterializationDetailsDto> JoinVariationDeviations(AppModel application, MaterializationDetailsDto qmDetails, IProcessDefinition process, IProcessTables processTables, CancellationToken cancellationToken)
    {
        var tableName = processTables.VariationDeviations;
        var deviations = await JoinProcessMinerUtils.CreateTableModel(application, queryExecutor, cancellationToken,
            tableName, QueryConstants.PmtPrefixed(tableName), DeviationFields);

        // A miner that aligns nothing (directly-follows) writes no deviations, so there is nothing
        // to join.
        if (!deviations.Fields[JoinProcessMinerUtils.GetTableModelFieldId(tableName, VariationId)].Exists)
            return qmDetails;

        var minedCases = QueryConstants.PmtPrefixed(processTables.MinedCases);
        var viewName = QmInternalName(tableName);
        messages.Report(UserInformation.CreatingNewDerivedTable, new Dictionary<string, string>
        {
            ["SourceTable"] = deviations.Fqn,
            ["TargetTable"] = viewName
        });

        // Every case of a variation gets each deviation of that variation.
        await queryExecutor.ExecuteWarehouseAdminCommandAsync(new CreateOrReplaceViewFromQuery(
            new TableName(viewName),
            new SelectClause(
                columns: [
                    new ColumnExpression(new ColumnReference($"{minedCases}.{CaseId.Value}"), null),
                    .. deviations.ColumnFields.Values.Where(f => f.Exists).Select(f => new ColumnExpression(f.ToColumnReference, null))
                ],
                from: new From(new TableSourceJoin(
                    new TableName(deviations.Fqn),
                    new TableName(minedCases),
                    JoinType.Inner,
                    new BooleanOperatorEqual(
                        new ColumnReference($"{deviations.Fqn}.{VariationId.Value}"),
                        new ColumnReference($"{minedCases}.{VariationId.Value}"))))),
            ReplaceMode.Replace), cancellationToken);

        ExtraFieldInfo[] fields =
        [
            new(new ExtraFieldDto(deviations.Fqn, new ReferenceFieldDto(process.Cases.CaseId.Id, CaseId, JoinProcessMinerUtils.GetInternalPmtFieldId(tableName, CaseId))),
                process.Cases.CaseId.DatabaseType),
            .. JoinProcessMinerUtils.ExistingExtraFields(deviations, deviations.Fqn, DeviationFields)
        ];
        // The deviations table is read through the view from now on.
        return qmDetails.MergeFields(fields, new Dictionary<string, string> { [deviations.Fqn] = viewName });
    }
}
