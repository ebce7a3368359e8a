/*
 * Provides the shared step that copies a process's case table into a derived table with two
 * columns.
 */
using System.Threading;

using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.MessageReporting;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Execution;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

public class EventLogMaterializationStepServiceBase
{
    private readonly IQueryExecutor queryExecutor;
    private readonly IMessageReportingService messages;

    public EventLogMaterializationStepServiceBase(IQueryExecutor queryExecutor, IMessageReportingService messages)
    {
        this.queryExecutor = queryExecutor;
        this.messages = messages;
    }

    /// <summary>
    /// Reads the case id and completion flag from cases.CaseTable and writes them as Case_ID and
    /// Is_completed into caseTableName, replacing any table already there.
    /// </summary>
    protected async Task InstantiateCases(ProcessCasesDefinition cases, string caseTableName, CancellationToken cancellationToken)
    {
        // Is_completed is given the Boolean type through the helper, but the case id column gets
        // no explicit type.
        var caseColumns =
            new List<IColumn>(2)
            {
                new ColumnExpression(NonNullFields.ColumnReferenceOrConstantNull(cases.CaseId), new ColumnAlias("Case_ID")),
                new ColumnExpression(NonNullFields.ColumnReferenceOrConstantNull(cases.CaseIsCompleted, ColumnDataType.Boolean), new ColumnAlias("Is_completed")),
            };

        // The message is reported before the command runs, so it appears even if the create fails.
        messages.Report(UserInformation.CreatingNewDerivedTable, new Dictionary<string, string>
        {
            ["SourceTable"] = cases.CaseTable.Fqn,
            ["TargetTable"] = caseTableName
        });

        // Builds a transient column-store table. The select sets only the columns and the source
        // table.
        var createCases = new CreateOrReplaceTableFromQuery(
            new TableName(caseTableName),
            new SelectClause(
                null,
                caseColumns,
                new From(new TableName(cases.CaseTable.Fqn)),
                null,
                null,
                null,
                null,
                null
            ),
            ReplaceMode.Replace,
            TransientMode.Transient,
            IndexMode.ColumnStore
        );

        // The cancellation token goes straight to the executor; this method adds no handling of
        // its own.
        await queryExecutor.ExecuteWarehouseAdminCommandAsync(createCases, cancellationToken);
    }
}
