/*
 * Copies a single-process app's case table and event log table into derived warehouse tables with
 * fixed names. Execute rebuilds the app model from the context's DTOs and stops early for
 * multi-process apps. Otherwise it creates the cases table through the inherited InstantiateCases,
 * then builds the event log table. Each table is made by reporting a message, then running a
 * create-or-replace-from-select command, so rerunning the step overwrites earlier output. Every
 * path returns the context's details DTO as it came in.
 */
using System.Threading;

using Microsoft.Extensions.Logging;

using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Apps.Optimizations;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.MessageReporting;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;

using static UiPath.ProcessMining.Core.Model.DataPipeline.PmtParameters;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

/// <summary>
/// Holds its own copies of the executor and message service next to the base class's copies; both
/// sets refer to the same injected instances.
/// </summary>
public class EventLogMaterializationStepService : EventLogMaterializationStepServiceBase, IMaterializationStepService
{
    private readonly IQueryExecutor queryExecutor;
    private readonly IAppModelProviderService appModelProviderService;
    private readonly IMessageReportingService messages;

    public EventLogMaterializationStepService(IQueryExecutor queryExecutor, IAppModelProviderService appModelProviderService, IMessageReportingService messages)
        : base(queryExecutor, messages)
    {
        this.queryExecutor = queryExecutor;
        this.appModelProviderService = appModelProviderService;
        this.messages = messages;
    }

    public async Task<MaterializationDetailsDto> Execute(IMaterializationContext context, CancellationToken cancellationToken)
    {
        // No data model DTO is passed, so the model is built from the app model and query details
        // alone.
        var application = appModelProviderService.FromDto(context.AppModelDto, new AppModelDetails(context.QmDetailsDto, (DataModelDto)null), true);

        // Multi-process apps get no tables from this step, and the details pass through untouched.
        if (application.SupportsMultiProcess)
        {
            return context.QmDetailsDto;
        }

        // Only the first process is used; First throws if Processes is empty.
        var process = application.Processes.First();

        // Cases are created first, and each await lets its command finish before the event log
        // command starts.
        await InstantiateCases(process.Cases, Cases.Table.Value, cancellationToken);

        await InstantiateEventLog(application, process, cancellationToken);

        return context.QmDetailsDto;
    }

    private async Task InstantiateEventLog(AppModel application, IProcessDefinition process, CancellationToken cancellationToken)
    {
        var eventLog = process.EventLog;
        var eventLogName = EventLog.Table.Value;
        var parentEventId = application.ApplyOptimizationToField(eventLog.ParentEventId);
        // The resulting type of End is worked out once so the Start column can reuse it, which
        // keeps both time columns the same type.
        var eventEndType = NonNullFields.DetermineResultingColumnDataType(eventLog.End, eventLog.End.DatabaseType);

        // Eight columns, which matches the list capacity. The user field goes to the Resource
        // alias, and case id, order and parent event id are typed as Number.
        var eventLogColumns =
            new List<IColumn>(8)
            {
                new ColumnExpression(NonNullFields.ColumnReferenceOrConstantNull(eventLog.CaseId, ColumnDataType.Number), new ColumnAlias(EventLog.CaseId.Value)),
                new ColumnExpression(NonNullFields.ColumnReferenceOrConstantNull(eventLog.EventId), new ColumnAlias(EventLog.EventId.Value)),
                new ColumnExpression(NonNullFields.ColumnReferenceOrConstantNull(eventLog.Activity), new ColumnAlias(EventLog.Activity.Value)),
                new ColumnExpression(NonNullFields.ColumnReferenceOrConstantNull(eventLog.End), new ColumnAlias(EventLog.End.Value)),
                new ColumnExpression(NonNullFields.ColumnReferenceOrConstantNull(eventLog.Order, ColumnDataType.Number), new ColumnAlias(EventLog.Order.Value)),
                new ColumnExpression(NonNullFields.ColumnReferenceOrConstantNull(eventLog.Start, eventEndType), new ColumnAlias(EventLog.Start.Value)),
                new ColumnExpression(NonNullFields.ColumnReferenceOrConstantNull(eventLog.User, ColumnDataType.Text), new ColumnAlias(EventLog.Resource.Value)),
                new ColumnExpression(NonNullFields.ColumnReferenceOrConstantNull(parentEventId, ColumnDataType.Number), new ColumnAlias(EventLog.ParentEventId.Value))
            };

        messages.Report(UserInformation.CreatingNewDerivedTable, new Dictionary<string, string>
        {
            ["SourceTable"] = eventLog.EventLogTable.Fqn,
            ["TargetTable"] = eventLogName
        });

        // Replace mode overwrites any table already named eventLogName. The select carries only
        // the column list and the source table.
        var createEventLog = new CreateOrReplaceTableFromQuery(
            new TableName(eventLogName),
            new SelectClause(
                null,
                eventLogColumns,
                new From(new TableName(eventLog.EventLogTable.Fqn)),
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

        await queryExecutor.ExecuteWarehouseAdminCommandAsync(createEventLog, cancellationToken);
    }
}
