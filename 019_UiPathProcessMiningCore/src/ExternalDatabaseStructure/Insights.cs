/*
 * Describes the external tables and common table expressions that automation queries read, as
 * typed objects. Queries then name columns through properties instead of string literals. Each
 * table is a record built on ExternalTable with its database name, and each column property builds
 * an ExternalColumn tied to that table. The static classes hold one shared instance of every table
 * or expression, created when the class is first used.
 */
using System.Diagnostics.CodeAnalysis;

namespace UiPath.ProcessMining.Core.ExternalDatabaseStructure;

/// <summary>
/// The tables of the Insights database that automation queries read. Column names follow the
/// tables beside this file: the member name in upper case. The folder columns of jobs and queue
/// items carry the names the folder DTOs read unaliased (ReducedFolderDto), as ROBOTLOGS names its
/// folder id.
/// </summary>
[ExcludeFromCodeCoverage]
public static class Insights
{
    /// <summary>
    /// Queries reach each table through these properties, so a table renamed here is renamed for
    /// every query that uses it.
    /// </summary>
    public static JobsTable Jobs { get; } = new();
    public static JobEventsTable JobEvents { get; } = new();
    public static QueueItemsTable QueueItems { get; } = new();
    public static QueueItemEventsTable QueueItemEvents { get; } = new();
    public static TasksTable Tasks { get; } = new();
    public static TaskActivitiesTable TaskActivities { get; } = new();
    public static TaskSlaConfigsTable TaskSlaConfigs { get; } = new();
    public static RobotLogsTable RobotLogs { get; } = new();
    public static AutomationTracker AutomationTracker { get; } = new();
    public static ProcessRunsTable ProcessRuns { get; } = new();
}

/// <summary>
/// The common table expressions of the automation app queries.
/// </summary>
[ExcludeFromCodeCoverage]
public static class AutomationCte
{
    /// <summary>
    /// Common table expressions are reached the same way as the tables above.
    /// </summary>
    public static AllProcessesAndJobs AllProcessesAndJobs { get; } = new();
    public static ProcessesWithRecentJobs ProcessesWithRecentJobs { get; } = new();
    public static CountChildrenJobsCteLrwf CountChildrenJobs { get; } = new();
    public static JobsWithPidCteLrwf JobsWithProcessIdLrwf { get; } = new();
    public static TenantRobotLogsCteLogMonitor TenantRobotLogs { get; } = new();
}

[ExcludeFromCodeCoverage]
public static class ProcessMining
{
    /// <summary>
    /// Holds the one message count descriptor kept apart from the Insights tables.
    /// </summary>
    public static RobotLogsMessageCount RobotLogsMessageCount { get; } = new();
}

/// <summary>
/// JobsTable and the other table records pass their database name to ExternalTable through the
/// primary constructor; these names are upper case like their columns.
/// </summary>
[ExcludeFromCodeCoverage]
public record JobsTable() : ExternalTable("JOBS")
{
    /// <summary>
    /// Each read builds a new ExternalColumn from the table and its column name; nothing is cached.
    /// </summary>
    public ExternalColumn Id => new(this, "ID");
    public ExternalColumn TenantKey => new(this, "TENANTKEY");
    public ExternalColumn JobKey => new(this, "JOBKEY");
    public ExternalColumn ParentJobKey => new(this, "PARENTJOBKEY");
    public ExternalColumn DisplayName => new(this, "DISPLAYNAME");
    public ExternalColumn ProcessName => new(this, "PROCESSNAME");
    public ExternalColumn ProcessType => new(this, "PROCESSTYPE");
    /// <summary>
    /// QUEUEITEMS repeats both folder columns under the same database names.
    /// </summary>
    public ExternalColumn Folder => new(this, "ORGUNITFULLYQUALIFIEDNAME");
    public ExternalColumn FolderId => new(this, "ORGANIZATIONUNITID");
    public ExternalColumn StartTime => new(this, "STARTTIME");
    public ExternalColumn EndTime => new(this, "ENDTIME");
    public ExternalColumn JobSource => new(this, "JOBSOURCE");
    public ExternalColumn Info => new(this, "INFO");
}

[ExcludeFromCodeCoverage]
public record JobEventsTable() : ExternalTable("JOBEVENTS")
{
    public ExternalColumn Id => new(this, "ID");
    public ExternalColumn JobKey => new(this, "JOBKEY");
    public ExternalColumn Timestamp => new(this, "TIMESTAMP");
    /// <summary>
    /// Job events and queue items both carry ROBOTNAME and ROBOTTYPE.
    /// </summary>
    public ExternalColumn RobotName => new(this, "ROBOTNAME");
    public ExternalColumn RobotType => new(this, "ROBOTTYPE");
    public ExternalColumn HostMachineName => new(this, "HOSTMACHINENAME");
    public ExternalColumn ProcessVersion => new(this, "PROCESSVERSION");
}

[ExcludeFromCodeCoverage]
public record QueueItemsTable() : ExternalTable("QUEUEITEMS")
{
    /// <summary>
    /// Queue items are keyed by UNIQUEKEY; this table has no ID column, unlike JOBS and JOBEVENTS.
    /// </summary>
    public ExternalColumn UniqueKey => new(this, "UNIQUEKEY");
    public ExternalColumn QueueName => new(this, "QUEUENAME");
    public ExternalColumn Folder => new(this, "ORGUNITFULLYQUALIFIEDNAME");
    public ExternalColumn FolderId => new(this, "ORGANIZATIONUNITID");
    public ExternalColumn CreatorJobKey => new(this, "CREATORJOBKEY");
    public ExternalColumn ExecutorJobKey => new(this, "EXECUTORJOBKEY");
    public ExternalColumn CreationTime => new(this, "CREATIONTIME");
    public ExternalColumn StartProcessing => new(this, "STARTPROCESSING");
    public ExternalColumn EndProcessing => new(this, "ENDPROCESSING");
    public ExternalColumn DeferDate => new(this, "DEFERDATE");
    public ExternalColumn DueDate => new(this, "DUEDATE");
    public ExternalColumn Priority => new(this, "PRIORITY");
    public ExternalColumn Progress => new(this, "PROGRESS");
    public ExternalColumn Reference => new(this, "REFERENCE");
    public ExternalColumn RetryNumber => new(this, "RETRYNUMBER");
    public ExternalColumn ProcessingStatus => new(this, "PROCESSINGSTATUS");
    public ExternalColumn ProcessingExceptionType => new(this, "PROCESSINGEXCEPTIONTYPE");
    public ExternalColumn ProcessingExceptionReason => new(this, "PROCESSINGEXCEPTIONREASON");
    public ExternalColumn ReviewStatus => new(this, "REVIEWSTATUS");
    public ExternalColumn ReviewerUserName => new(this, "REVIEWERUSERNAME");
    public ExternalColumn RobotName => new(this, "ROBOTNAME");
    public ExternalColumn RobotType => new(this, "ROBOTTYPE");
}

[ExcludeFromCodeCoverage]
public record TasksTable() : ExternalTable("TASKS")
{
    /// <summary>
    /// Tasks use KEY as their key column, where JOBS uses ID and JOBKEY.
    /// </summary>
    public ExternalColumn Key => new(this, "KEY");
    public ExternalColumn Title => new(this, "TITLE");
    public ExternalColumn Type => new(this, "TYPE");
    public ExternalColumn Status => new(this, "STATUS");
    public ExternalColumn Priority => new(this, "PRIORITY");
    public ExternalColumn Action => new(this, "ACTION");
    public ExternalColumn TaskCatalogName => new(this, "TASKCATALOGNAME");
    public ExternalColumn AssigneeFullName => new(this, "ASSIGNEEFULLNAME");
    public ExternalColumn IsTaskCompleted => new(this, "ISTASKCOMPLETED");
    /// <summary>
    /// TASKS shares the CREATIONTIME column name with QUEUEITEMS; each property builds a column
    /// bound to its own table.
    /// </summary>
    public ExternalColumn CreationTime => new(this, "CREATIONTIME");
    public ExternalColumn LastAssignedTime => new(this, "LASTASSIGNEDTIME");
    public ExternalColumn CompletionTime => new(this, "COMPLETIONTIME");
}

[ExcludeFromCodeCoverage]
public record ProcessRunsTable() : ExternalTable("PROCESSRUNS")
{
    /// <summary>
    /// Like JOBS, process runs carry TENANTKEY, the only tenant column among the table records in
    /// this file.
    /// </summary>
    public ExternalColumn TenantKey => new(this, "TENANTKEY");
    public ExternalColumn InstanceId => new(this, "INSTANCEID");
    public ExternalColumn Status => new(this, "STATUS");
    public ExternalColumn PackageVersion => new(this, "PACKAGEVERSION");
    public ExternalColumn EventTimeUtc => new(this, "EVENTTIMEUTC");
}
