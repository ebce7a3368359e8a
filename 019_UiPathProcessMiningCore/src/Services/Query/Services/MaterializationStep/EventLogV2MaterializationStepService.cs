using System.Globalization;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Extensions;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.MessageReporting;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;

using static UiPath.ProcessMining.Core.Model.DataPipeline.PmtParameters;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

/// <summary>
/// The event log step of multi-process apps, which the first event log step skips. For each
/// process, the events tables it names are stacked into its virtual events table, which then
/// stands for the process's event log table; only events that refer to an object of the process's
/// object table are kept. The cases and event log tables the process miner reads for that process
/// are then built from it, under the process's own names.
/// </summary>
public class EventLogV2MaterializationStepService : EventLogMaterializationStepServiceBase, IMaterializationStepService
{
    /// <summary>
    /// The event log columns that come from an events table, with the data model role that fills
    /// each. Activity comes from the process's own choice of column, and the event id from the
    /// key the calculated event id step added to every events table.
    /// </summary>
    private static readonly (ColumnId Column, Func<DataModelEventDto, ColumnId?> Source)[] EventColumns =
    [
        (EventLogColumns.Order, t => t.OrderColumn),
        (EventLogColumns.Start, t => t.StartColumn),
        (EventLogColumns.End, t => t.EndColumn),
        (EventLogColumns.User, t => t.UserColumn),
        (EventLogColumns.PtsJobId, t => t.PtsJobIdColumn),
        (EventLogColumns.ActionCenterTaskId, t => t.ActionCenterTaskIdColumn),
        (EventLogColumns.EventCost, t => t.EventCostColumn),
        (EventLogColumns.Automated, t => t.AutomatedColumn),
        (EventLogColumns.ProcessingTime, t => t.ProcessingTimeColumn),
        (EventLogColumns.ParentEventId, t => t.ParentEventIdColumn),
        (EventLogColumns.EventId, _ => EventLogColumns.CalculatedEventId),
    ];

    private readonly IQueryExecutor queryExecutor;
    private readonly IAppModelProviderService appModelProviderService;
    private readonly IMessageReportingService messages;

    public EventLogV2MaterializationStepService(IQueryExecutor queryExecutor, IAppModelProviderService appModelProviderService, IMessageReportingService messages)
        : base(queryExecutor, messages)
    {
        this.queryExecutor = queryExecutor;
        this.appModelProviderService = appModelProviderService;
        this.messages = messages;
    }

    public async Task<MaterializationDetailsDto> Execute(IMaterializationContext context, CancellationToken cancellationToken)
    {
        var application = appModelProviderService.FromDto(context.AppModelDto, new AppModelDetails(context.QmDetailsDto, (DataModelDto)null), true);
        if (!application.SupportsMultiProcess)
        {
            return context.QmDetailsDto;
        }

        var dataModel = context.QmDetailsDto.DataModel ?? context.AppModelDto.CreateDataModel();
        var eventsTables = dataModel.Tables.OfType<DataModelEventDto>().ToDictionary(t => t.Name);
        var tableFqns = context.QmDetailsDto.GetTableFqns();
        var existingFields = context.QmDetailsDto.GetExistingColumns(application).ToHashSet();
        // The data model's processes win over the app's, as when the app model is built.
        var processes = dataModel.Processes is { Count: > 0 } ? dataModel.Processes : context.AppModelDto.GetProcesses();
        foreach (var processDto in processes.OfType<ProcessV2Dto>())
        {
            var process = application.Processes.Single(p => p.Id == processDto.Id);
            var tables = new MultiProcessTables(processDto.Id);
            var parts = new List<ISelect>();
            foreach (var events in processDto.Events)
            {
                var (part, existing) = await ConnectedEvents(process, application.Tables[events.Table], eventsTables[events.Table], events.ActivityColumn, cancellationToken);
                parts.Add(part);
                // A column of the process's event log holds data when some events table fills it.
                existingFields.UnionWith(existing.Select(column => $"{tables.EventLogTableName}.{column}"));
            }

            await queryExecutor.ExecuteWarehouseAdminCommandAsync(new CreateOrReplaceViewFromQuery(
                new TableName(tables.VirtualEventsTableName), new UnionList(parts), ReplaceMode.Replace), cancellationToken);
            tableFqns[tables.EventLogTableName] = tables.VirtualEventsTableName;

            // Cases run before the event log, as in the first event log step.
            await InstantiateCases(process.Cases, tables.CasesTableFqn, cancellationToken);
            await InstantiateEventLog(tables, process.CaseIdentifier.Column, cancellationToken);
        }

        return context.QmDetailsDto with { TableFqns = tableFqns, ExistingFields = existingFields };
    }

    /// <summary>
    /// Copies the process's virtual events table into the event log the process miner reads, with
    /// the same eight columns the first event log step writes, replacing any earlier one.
    /// </summary>
    private async Task InstantiateEventLog(MultiProcessTables tables, ColumnId caseColumn, CancellationToken cancellationToken)
    {
        (ColumnId Column, string Target)[] columns =
        [
            (caseColumn, EventLog.CaseId.Value),
            (EventLogColumns.EventId, EventLog.EventId.Value),
            (EventLogColumns.Activity, EventLog.Activity.Value),
            (EventLogColumns.End, EventLog.End.Value),
            (EventLogColumns.Order, EventLog.Order.Value),
            (EventLogColumns.Start, EventLog.Start.Value),
            (EventLogColumns.User, EventLog.Resource.Value),
            (EventLogColumns.ParentEventId, EventLog.ParentEventId.Value),
        ];

        messages.Report(UserInformation.CreatingNewDerivedTable, new Dictionary<string, string>
        {
            ["SourceTable"] = tables.VirtualEventsTableName,
            ["TargetTable"] = tables.EventLogTableFqn
        });

        await queryExecutor.ExecuteWarehouseAdminCommandAsync(new CreateOrReplaceTableFromQuery(
            new TableName(tables.EventLogTableFqn),
            new SelectClause(null,
                columns.Select(c => new ColumnExpression(new ColumnReference($"{tables.VirtualEventsTableName}.{c.Column}"), new ColumnAlias(c.Target))).ToList<IColumn>(),
                new From(new TableName(tables.VirtualEventsTableName))),
            ReplaceMode.Replace,
            TransientMode.Transient,
            IndexMode.ColumnStore), cancellationToken);
    }

    /// <summary>
    /// Selects the events of one events table onto the event log columns, keeping those whose
    /// reference to the object table finds an object. The events left out are counted and
    /// reported; a table with no reference to the object table keeps none.
    /// </summary>
    private async Task<(ISelect Part, IEnumerable<ColumnId> Existing)> ConnectedEvents(IProcessDefinition process, Table table, DataModelEventDto dto, ColumnId activity, CancellationToken cancellationToken)
    {
        var objectKey = process.CaseIdentifier;
        var caseReference = NonNullFields.ColumnReferenceOrConstantNull(table.GetCaseReferenceFieldOptional(process)!, objectKey.DatabaseType);
        var connected = new Exists(new SelectClause(null, [new ColumnExpression(new ConstantInteger(1))],
            new From(new TableName(objectKey.Table.Fqn)),
            new Where(new BooleanOperatorEqual(objectKey.ColumnReferenceOrConstantNull(), caseReference))));

        var notConnected = (await queryExecutor.QueryWarehouseAsync<long>(new SelectClause(
            columns: [new ColumnExpression(new CountStar(), new ColumnAlias("Count"))],
            from: new From(new TableName(table.Fqn)),
            where: new Where(new Not(connected))), cancellationToken)).Single();
        if (notConnected > 0)
        {
            messages.Report(UserInformation.EventsAreNotConnected, new Dictionary<string, string>
            {
                ["Process"] = process.Display,
                ["FilteredEventsCount"] = notConnected.ToString(CultureInfo.InvariantCulture),
                ["Table"] = objectKey.Table.Id,
            });
        }

        // Every part lists the same columns in the same order, with typed nulls for roles the
        // table leaves unset, because a union matches columns by position.
        var sources = EventColumns.Select(c => (c.Column, Field: table.GetOptionalFieldByColumn(c.Source(dto))))
            .Prepend((Column: EventLogColumns.Activity, Field: table.GetOptionalFieldByColumn(activity)))
            .ToList();
        var columns = sources.Select(c => new ColumnExpression(
                NonNullFields.ColumnReferenceOrConstantNull(c.Field!, ProcessColumns.AllColumns.Single(p => p.ColumnName == c.Column).Type),
                new ColumnAlias(c.Column)))
            .Prepend(new ColumnExpression(caseReference, new ColumnAlias(objectKey.Column)))
            .ToList<IColumn>();
        var existing = sources.Where(c => c.Field is { Exists: true }).Select(c => c.Column).Append(objectKey.Column);
        return (new SelectClause(null, columns, new From(new TableName(table.Fqn)), new Where(connected)), existing);
    }
}
