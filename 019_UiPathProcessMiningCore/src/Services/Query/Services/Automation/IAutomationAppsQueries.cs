using UiPath.Orchestrator.Web.ClientV3;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.ExternalDatabaseStructure;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Services.Query.Services.Automation;

/// <summary>
/// Queries that list the automation processes and folders of a tenant from the insights tables; the
/// static members are the filters and columns the engine-specific builders share.
/// </summary>
public interface IAutomationAppsQueries
{
    IQuery GetQueryAutomationAppCheckReIngest(TenantId tenantId, string processId);

    IQuery GetQueryAutomationAppAvailableProcessesForFolder(TenantId tenantId, long folderId, string? searchTerm,
        int skip, int limit);

    IQuery GetQueryWorkflowMonitorAvailableProcessesForFolder(TenantId tenantId, long folderId, string? searchTerm,
        int skip, int limit);

    IQuery GetQueryNonEmptyFoldersForUser(TenantId tenantId, IEnumerable<ExtendedFolderDto> orchestratorFolders,
        string? searchTerm, int skip, int limit);

    IQuery GetQueryAutomationAppFolderDetailsForProcess(TenantId tenantId, string processId);

    IQuery GetQueryWorkflowMonitorFolderDataQueueItemsOfProcesses(TenantId tenantId, IEnumerable<string> processes);

    /// <summary>
    /// A process is known by its process name; table is the jobs table or a CTE that keeps its
    /// column names.
    /// </summary>
    static IExpression ComputeProcessIdColumn(ExternalTable table) =>
        new ColumnReference(new ExternalColumn(table, Insights.Jobs.ProcessName.ColumnName));

    static IBooleanExpression FilterByProcessId(ExternalTable table, string processId) =>
        new BooleanOperatorEqual(ComputeProcessIdColumn(table), new ParameterValue(processId, new DataTypeText()));

    /// <summary>
    /// The tenant key is compared in lower case on both sides.
    /// </summary>
    static IBooleanExpression FilterByTenantKey(JobsTable table, TenantId tenantId) =>
        new BooleanOperatorEqual(new Lower(new ColumnReference(table.TenantKey)),
            new ParameterValue(tenantId.ToString().ToLower(), new DataTypeText()));

    /// <summary>
    /// Matches the term anywhere in the column, ignoring case; % and the escape character '^' in
    /// the term match literally.
    /// </summary>
    static IBooleanExpression FilterBySearchTerm(ExternalColumn column, string searchTerm) =>
        new ContainsOperator(new ColumnReference(column),
            new ParameterValue("%" + searchTerm.Replace("^", "^^", StringComparison.Ordinal)
                .Replace("%", "^%", StringComparison.Ordinal) + "%", new DataTypeText()),
            new ParameterValue("^", new DataTypeText()), false);

    /// <summary>
    /// Keeps rows whose timestamp column lies within the last days days.
    /// </summary>
    static IBooleanExpression FilterByTimestampColumn(ExternalTable table, string columnName, int days) =>
        new BooleanOperatorGreaterEqual(new ColumnReference(new ExternalColumn(table, columnName)),
            new DateAdd(DateTimePart.DAY, -days, new GetDate()));

    /// <summary>
    /// The columns of the jobs_with_processid CTE, read from the jobs joined to their child counts.
    /// </summary>
    static List<IColumn> WorkflowMonitorSelectColumnsFromJobs() =>
    [
        new ColumnExpression(ComputeProcessIdColumn(Insights.Jobs),
            new ColumnAlias(AutomationCte.JobsWithProcessIdLrwf.ProcessId.ColumnName)),
        new ColumnExpression(new ColumnReference(Insights.Jobs.DisplayName)),
        new ColumnExpression(new ColumnReference(Insights.Jobs.Folder)),
        new ColumnExpression(new ColumnReference(Insights.Jobs.FolderId)),
        new ColumnExpression(new ColumnReference(Insights.Jobs.EndTime)),
        new ColumnExpression(new ColumnReference(Insights.Jobs.ParentJobKey)),
        new ColumnExpression(new ColumnReference(AutomationCte.CountChildrenJobs.JobCount)),
        new ColumnExpression(
            new CaseWhen([
                new ConditionAndValue(
                    FilterByTimestampColumn(Insights.Jobs, Insights.Jobs.StartTime.ColumnName, 30),
                    new ConstantInteger(1))
            ], new ConstantInteger(0)),
            new ColumnAlias(AutomationCte.JobsWithProcessIdLrwf.RecentJobsCount.ColumnName))
    ];

    /// <summary>
    /// One row per process of the jobs_with_processid CTE: its id, names and folder, the end of its
    /// latest job, then the given columns.
    /// </summary>
    static List<IColumn> SelectColumnsFromJobsWithProcessIdCte(IEnumerable<IColumn> columns) =>
    [
        new ColumnExpression(new ColumnReference(AutomationCte.JobsWithProcessIdLrwf.ProcessId)),
        new ColumnExpression(new Min(new ColumnReference(AutomationCte.JobsWithProcessIdLrwf.DisplayName)),
            new ColumnAlias("DisplayName")),
        new ColumnExpression(new Min(new ColumnReference(AutomationCte.JobsWithProcessIdLrwf.Folder)),
            new ColumnAlias("Folder")),
        new ColumnExpression(new Min(new ColumnReference(AutomationCte.JobsWithProcessIdLrwf.FolderId)),
            new ColumnAlias("FolderId")),
        new ColumnExpression(new Max(new ColumnReference(AutomationCte.JobsWithProcessIdLrwf.EndTime)),
            new ColumnAlias("LastModified")),
        .. columns
    ];

    /// <summary>
    /// True when some job of the process was started by another job.
    /// </summary>
    static IColumn WorkflowMonitorHasParentKeyColumnExpression => new ColumnExpression(
        new Cast(new Max(new CaseWhen([
            new ConditionAndValue(
                new Not(new IsNullOperator(new ColumnReference(AutomationCte.JobsWithProcessIdLrwf.ParentJobKey))),
                new ConstantInteger(1))
        ], new ConstantInteger(0))), new DataTypeBoolean()),
        new ColumnAlias("HasParentKey"));

    /// <summary>
    /// The number of jobs the process's jobs started; 0 when they started none.
    /// </summary>
    static IColumn WorkflowMonitorCountJobsColumnExpression => new ColumnExpression(
        new Coalesce(new Sum(new ColumnReference(AutomationCte.JobsWithProcessIdLrwf.JobCount)), new ConstantInteger(0)),
        new ColumnAlias(AutomationCte.JobsWithProcessIdLrwf.JobCount.ColumnName));

    static IColumn WorkflowMonitorRecentJobsCountColumnExpression => new ColumnExpression(
        new Sum(new ColumnReference(AutomationCte.JobsWithProcessIdLrwf.RecentJobsCount)),
        new ColumnAlias(AutomationCte.JobsWithProcessIdLrwf.RecentJobsCount.ColumnName));

    /// <summary>
    /// The distinct processes (with their folders) of the jobs that jobs of the process started,
    /// one level down.
    /// </summary>
    static IQuery GetQueryWorkflowMonitorFolderDataUniqueChildrenOfProcess(TenantId tenantId, string processId) =>
        new SelectClause(new Distinct(),
            [
                new ColumnExpression(ComputeProcessIdColumn(Insights.Jobs),
                    new ColumnAlias(AutomationCte.JobsWithProcessIdLrwf.ProcessId.ColumnName)),
                new ColumnExpression(new ColumnReference(Insights.Jobs.Folder)),
                new ColumnExpression(new ColumnReference(Insights.Jobs.FolderId))
            ],
            new From(new TableName(Insights.Jobs)),
            new Where(new AndNode([
                FilterByTenantKey(Insights.Jobs, tenantId),
                new InOperator(new ColumnReference(Insights.Jobs.ParentJobKey), new InlineSubQuery(new SelectClause(null,
                    [new ColumnExpression(new ColumnReference(Insights.Jobs.JobKey))],
                    new From(new TableName(Insights.Jobs)),
                    new Where(new AndNode([FilterByTenantKey(Insights.Jobs, tenantId), FilterByProcessId(Insights.Jobs, processId)])))))
            ])));

    /// <summary>
    /// One row per transaction name of the tenant's tracker events, with its latest event time and,
    /// when attribute information is asked for, whether an event's attributes mark it as the default
    /// transaction (null otherwise). The search term matches the transaction name.
    /// </summary>
    static IQuery GetQueryProcessOrchestrationTransactionsForTenant(TenantId tenantId, string? searchTerm,
        bool includeAttributeInformation)
    {
        var tracker = Insights.AutomationTracker;
        var where = TrackerTransactionsOfTenant(tenantId);
        if (!string.IsNullOrEmpty(searchTerm))
            where.Add(FilterBySearchTerm(tracker.TransactionName, searchTerm));
        IExpression isDefault = includeAttributeInformation
            ? new Max(new CaseWhen([
                new ConditionAndValue(new BooleanOperatorEqual(
                    new JsonExtractPathText(new ColumnReference(tracker.Attributes), "XUiPathIsDefaultTransaction"),
                    new ConstantText("true")), new ConstantInteger(1))
            ], new ConstantInteger(0)))
            : new ConstantNull();
        return new SelectClause(null,
            [
                new ColumnExpression(new ColumnReference(tracker.TransactionName),
                    new ColumnAlias(nameof(AvailableTransaction.TransactionName))),
                new ColumnExpression(new Max(new ColumnReference(tracker.Timestamp)),
                    new ColumnAlias(nameof(AvailableTransaction.LastExecutedTimestamp))),
                new ColumnExpression(new Cast(isDefault, new DataTypeBoolean()),
                    new ColumnAlias(nameof(AvailableTransaction.IsDefaultTransaction)))
            ],
            new From(new TableName(tracker)),
            new Where(new AndNode(where)),
            new GroupBy(new ColumnReference(tracker.TransactionName)));
    }

    /// <summary>
    /// The automations that ran in each transaction of the tenant: the name and type of the job an
    /// event's attributes point at (the awaited job, else the source job), as the automation events
    /// load finds it. Events whose job is not found give a null automation.
    /// </summary>
    static IQuery GetQueryProcessOptimizationExtraAttributes(TenantId tenantId)
    {
        var tracker = Insights.AutomationTracker;
        // The stored automation types the service labels: process type 1 is RPA, 2 an agentic
        // process and 4 an agent, as the jobs load names them; other types give null.
        ConditionAndValue Type(long processType, string automationType) => new(
            new BooleanOperatorEqual(new ColumnReference(Insights.Jobs.ProcessType), new ConstantInteger(processType)),
            new ConstantText(automationType));
        return new SelectClause(new Distinct(),
            [
                new ColumnExpression(new ColumnReference(tracker.TransactionName),
                    new ColumnAlias(nameof(TransactionDetailsDto.TransactionName))),
                new ColumnExpression(new ColumnReference(Insights.Jobs.DisplayName),
                    new ColumnAlias(nameof(TransactionDetailsDto.AutomationName))),
                new ColumnExpression(
                    new CaseWhen([Type(1, "Automation"), Type(2, "AgenticOrchestration"), Type(4, "Agent")]),
                    new ColumnAlias(nameof(TransactionDetailsDto.AutomationType)))
            ],
            new From(new TableSourceJoin(new TableName(tracker), new TableName(Insights.Jobs), JoinType.LeftOuter,
                new BooleanOperatorEqual(new ColumnReference(Insights.Jobs.JobKey), new Coalesce(
                    new JsonExtractPathText(new ColumnReference(tracker.Attributes), "XUiPathAwaitedJobKey"),
                    new JsonExtractPathText(new ColumnReference(tracker.Attributes), "XUiPathSourceKey"))))),
            new Where(new AndNode(TrackerTransactionsOfTenant(tenantId))));
    }

    /// <summary>
    /// Tracker events of the tenant (its key compared in lower case) that belong to a named transaction.
    /// </summary>
    private static List<IBooleanExpression> TrackerTransactionsOfTenant(TenantId tenantId) =>
    [
        new BooleanOperatorEqual(new Lower(new ColumnReference(Insights.AutomationTracker.TenantKey)),
            new ParameterValue(tenantId.ToString().ToLower(), new DataTypeText())),
        new Not(new IsNullOperator(new ColumnReference(Insights.AutomationTracker.TransactionName)))
    ];
}
