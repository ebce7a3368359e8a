/*
 * Adds the inefficiency data the process miner wrote for each process to the materialization
 * details, as extra fields of two tables. Execute passes the details through every process in
 * turn, so each call merges onto the result of the one before. For one process, table models are
 * built for the inefficiencies and inefficiency cases tables. Their fields are merged only when
 * both tables have the key columns that link them.
 */
using Microsoft.Extensions.Logging;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Extensions.Logger;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

/// <summary>
/// Joins the inefficiencies the process miner detected onto the app: the inefficiencies table, keyed
/// by INEFFICIENCY_ID, and the inefficiency cases table, which references an inefficiency and a case
/// of the process. The fields get the ids the process's inefficiency definitions look up.
/// </summary>
public class JoinInefficienciesMaterializationStepService(
    IQueryExecutor queryExecutor,
    IAppModelProviderService appModelProviderService,
    ILogger<JoinInefficienciesMaterializationStepService> logger) : IMaterializationStepService
{
    /// <summary>
    /// The key of the inefficiencies table, which is also the column of the cases table that points
    /// back to it.
    /// </summary>
    private static readonly ColumnId InefficiencyId = new("INEFFICIENCY_ID");
    private static readonly ColumnId CaseId = new("CASE_ID");

    /// <summary>
    /// The id plus two nominal columns and a numeric parent node id; the same array later picks
    /// which of these fields exist.
    /// </summary>
    private static readonly ColumnFieldDto[] InefficiencyFields =
    [
        new IdFieldDto(InefficiencyId),
        new(new ColumnId("TYPE"), DataKind.Nominal),
        new(new ColumnId("INEFFICIENCY"), DataKind.Nominal),
        new(new ColumnId("PARENT_NODE_ID"), DataKind.Numeric),
    ];

    public async Task<MaterializationDetailsDto> Execute(IMaterializationContext context, CancellationToken cancellationToken)
    {
        var application = appModelProviderService.FromDto(context.AppModelDto, new AppModelDetails(context.QmDetailsDto), true);
        var qmDetails = context.QmDetailsDto;
        // Each process's result feeds the next call, so fields merged for earlier processes stay
        // in the details.
        foreach (var process in application.Processes)
            qmDetails = await JoinInefficiencies(application, qmDetails, process, application.ProcessTablesFactory(process.Id), cancellationToken);
        return qmDetails;
    }

    private async Task<MaterializationDetailsDto> JoinInefficiencies(AppModel application, MaterializationDetailsDto qmDetails, IProcessDefinition process, IProcessTables processTables, CancellationToken cancellationToken)
    {
        // The first reference targets the inefficiency id field through the same id helper the
        // inefficiencies model uses; the second targets the process's own case id field.
        ColumnFieldDto[] caseFields =
        [
            new ReferenceFieldDto(JoinProcessMinerUtils.GetInternalPmtFieldId(processTables.Inefficiencies, InefficiencyId), InefficiencyId),
            new ReferenceFieldDto(process.Cases.CaseId.Id, CaseId),
        ];
        // Both models are built from the PMT-prefixed table names, with the executor passed in.
        var inefficiencies = await JoinProcessMinerUtils.CreateTableModel(application, queryExecutor, cancellationToken,
            processTables.Inefficiencies, QueryConstants.PmtPrefixed(processTables.Inefficiencies), InefficiencyFields);
        var inefficiencyCases = await JoinProcessMinerUtils.CreateTableModel(application, queryExecutor, cancellationToken,
            processTables.InefficiencyCases, QueryConstants.PmtPrefixed(processTables.InefficiencyCases), caseFields);

        // Looks a column up by the field id the table model gives that table and column.
        bool Exists(Table table, ColumnId column) => table.Fields[JoinProcessMinerUtils.GetTableModelFieldId(table.Id, column)].Exists;

        // Inefficiency detection is off, so the miner wrote neither table.
        if (!inefficiencies.Fields.Values.Concat(inefficiencyCases.Fields.Values).Any(f => f.Exists))
            return qmDetails;

        // Tables that can't link inefficiencies to cases are left out rather than failing the run.
        if (!Exists(inefficiencies, InefficiencyId) || !Exists(inefficiencyCases, InefficiencyId) || !Exists(inefficiencyCases, CaseId))
        {
            // Logs both table names, and the details come back unchanged.
            logger.InvalidInefficiencyTables(inefficiencies.Fqn, inefficiencyCases.Fqn);
            return qmDetails;
        }

        // Only fields whose columns exist are merged, each under its table's fully qualified name.
        return qmDetails.MergeFields([
            .. JoinProcessMinerUtils.ExistingExtraFields(inefficiencies, inefficiencies.Fqn, InefficiencyFields),
            .. JoinProcessMinerUtils.ExistingExtraFields(inefficiencyCases, inefficiencyCases.Fqn, caseFields)
        ]);
    }
}
