/*
 * Persists the current materialization details as a one-row table,
 * Metadata_MaterializationDetails, holding the run mode as an integer and the details serialized
 * to JSON. The abstract base does all the work and leaves only Mode to subclasses. This concrete
 * class sets Materialize, and a Prepare variant derives from it.
 */
using Newtonsoft.Json;
using UiPath.ProcessMining.Core.Common;
using UiPath.ProcessMining.Core.Services.MessageReporting;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

public class StoreMaterializationDetailsMaterializationStepService : StoreMaterializationDetailsMaterializationStepServiceBase
{
    public StoreMaterializationDetailsMaterializationStepService(IQueryExecutor queryExecutor, IMessageReportingService messages)
        : base(queryExecutor, messages)
    {
    }

    public override MaterializeMode Mode => MaterializeMode.Materialize;
}

public abstract class StoreMaterializationDetailsMaterializationStepServiceBase : IMaterializationStepService
{
    private readonly IQueryExecutor _queryExecutor;
    private readonly IMessageReportingService _messages;

    /// <summary>
    /// Written as its integer value into the Mode column.
    /// </summary>
    public abstract MaterializeMode Mode { get; }

    protected StoreMaterializationDetailsMaterializationStepServiceBase(IQueryExecutor queryExecutor, IMessageReportingService messages)
    {
        _queryExecutor = queryExecutor;
        _messages = messages;
    }

    public async Task<MaterializationDetailsDto> Execute(IMaterializationContext context, CancellationToken cancellationToken)
    {
        _messages.Report(
            UserInformation.CreatingTableIfNotExists,
            new Dictionary<string, string>() { {"TableName", "Metadata_MaterializationDetails" } });

        // The table is replaced on every run, so it holds only the latest write; in Full mode the
        // Materialize-phase write overwrites the row written by the Prepare phase.
        await _queryExecutor.ExecuteWarehouseAdminCommandAsync(
            new CreateOrReplaceTableFromQuery(
                new TableName("Metadata_MaterializationDetails"),
                new SelectClause(null, [
                    new ColumnExpression(new ConstantInteger((long)Mode), new ColumnAlias("Mode")),
                    new ColumnExpression(new ParameterValue(JsonConvert.SerializeObject(context.QmDetailsDto), new DataTypeText()), new ColumnAlias("Json")),
                ]),
                ReplaceMode.Replace,
                TransientMode.Transient,
                IndexMode.ColumnStore),
            cancellationToken);

        // The details pass through unchanged.
        return context.QmDetailsDto;
    }
}
