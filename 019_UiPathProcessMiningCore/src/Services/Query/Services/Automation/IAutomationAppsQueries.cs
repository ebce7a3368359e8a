using UiPath.Orchestrator.Web.ClientV3;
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
}
