/*
 * Builds Snowflake query trees, without running them, for the automation-app and workflow-monitor
 * screens: process availability, re-ingest checks, folder lists and queue-item folders. The
 * automation-app queries share two CTEs. AllProcessesAndJobs holds the tenant's jobs, optionally
 * for one folder. ProcessesWithRecentJobs narrows those rows by StartTime.
 * JoinCtesWithDynamicTable joins both CTEs to the robot-log message counts, and the Supported and
 * HasData columns aggregate over that join. Most tables are reached through UseDynamicTable, which
 * combines the two Snowflake option sets read in the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Options;
using UiPath.Orchestrator.Web.ClientV3;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.ExternalDatabaseStructure;
using static UiPath.ProcessMining.Core.ExternalDatabaseStructure.AutomationCte;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Ast.Transform;
using UiPath.ProcessMining.Database.Snowflake;

namespace UiPath.ProcessMining.Core.Services.Query.Services.Automation;

public class SnowflakeAutomationAppsQueries : IAutomationAppsQueries
{
    /// <summary>
    /// Default Snowflake options; only its Db is used, as the database part of every dynamic-table
    /// reference.
    /// </summary>
    private readonly SnowflakeOptions _pmcWarehouseOptions;
    /// <summary>
    /// Named "InsightsStagingDb" options; only its Db is used, prefixed with "DT_" as the middle
    /// part of dynamic-table references.
    /// </summary>
    private readonly SnowflakeOptions _insightsWarehouseOptions;

    /// <summary>
    /// IOptionsSnapshot.Value returns the unnamed options and Get returns the named instance, so
    /// the two fields can point at different databases.
    /// </summary>
    public SnowflakeAutomationAppsQueries(IOptionsSnapshot<SnowflakeOptions> pmcOptions)
    {
        _pmcWarehouseOptions = pmcOptions.Value;
        _insightsWarehouseOptions = pmcOptions.Get("InsightsStagingDb");
    }

    /// <summary>
    /// Has no GROUP BY while selecting only aggregate columns, so all joined rows for the process
    /// collapse into one Supported/HasData row.
    /// </summary>
    public IQuery GetQueryAutomationAppCheckReIngest(TenantId tenantId, string processId)
    {
        // Passing a null folder id leaves the CTE unfiltered by folder, so the check covers the
        // process across all of the tenant's folders.
        var withPart = new With([
            AllProcessesAndJobs(tenantId, null),
            ProcessesWithRecentJobs()
        ]);

        // The process-id filter is applied after the joins, on AllProcessesAndJobs columns, so the
        // CTEs themselves stay tenant-wide.
        return new SelectClause(null,
            [
                AutomationAppSupportedColumnExpression(),
                AutomationAppHasDataColumnExpression()
            ],
            new From(JoinCtesWithDynamicTable()),
            new Where(IAutomationAppsQueries.FilterByProcessId(AutomationCte.AllProcessesAndJobs, processId)),
            null, withPart);
    }

    /// <summary>
    /// Returns one row per ProcessName in the folder, paged with skip and limit, optionally
    /// narrowed by a display-name search.
    /// </summary>
    public IQuery GetQueryAutomationAppAvailableProcessesForFolder(TenantId tenantId, long folderId,
        string? searchTerm, int skip, int limit)
    {
        var withPart = new With([
            AllProcessesAndJobs(tenantId, folderId),
            ProcessesWithRecentJobs()
        ]);

        // Grouping by ProcessName means the other columns must be aggregates: Any for the computed
        // process id, Min for the names and folder, and Max(StartTime) as LastModified.
        return new SelectClause(null,
            [
                new ColumnExpression(
                    new Any(IAutomationAppsQueries.ComputeProcessIdColumn(AutomationCte.AllProcessesAndJobs)),
                    new ColumnAlias("ProcessId")),
                new ColumnExpression(new Min(new ColumnReference(AutomationCte.AllProcessesAndJobs.DisplayName)),
                    new ColumnAlias("DisplayName")),
                new ColumnExpression(new Min(new ColumnReference(AutomationCte.AllProcessesAndJobs.Folder)),
                    new ColumnAlias("Folder")),
                new ColumnExpression(new Min(new ColumnReference(AutomationCte.AllProcessesAndJobs.FolderId)),
                    new ColumnAlias("FolderId")),
                new ColumnExpression(new Max(new ColumnReference(AutomationCte.AllProcessesAndJobs.StartTime)),
                    new ColumnAlias("LastModified")),
                AutomationAppSupportedColumnExpression(),
                AutomationAppHasDataColumnExpression()
            ],
            new From(JoinCtesWithDynamicTable()),
            string.IsNullOrEmpty(searchTerm)
                ? null
                : new Where(IAutomationAppsQueries.FilterBySearchTerm(AutomationCte.AllProcessesAndJobs.DisplayName, searchTerm)),
            new GroupBy(new ColumnReference(AutomationCte.AllProcessesAndJobs.ProcessName)),
            withPart,
            null,
            new Limit(new ParameterValue(limit, new DataTypeNumeric()),
                new ParameterValue(skip, new DataTypeNumeric())));
    }

    /// <summary>
    /// Builds the workflow-monitor process list for one folder from two CTEs: child-job counts per
    /// parent, and the folder's jobs joined to those counts.
    /// </summary>
    public IQuery GetQueryWorkflowMonitorAvailableProcessesForFolder(TenantId tenantId, long folderId,
        string? searchTerm, int skip, int limit)
    {
        // Left outer join on JobKey = ParentJobKey. Jobs that have no children keep their row and
        // get null count columns.
        var jobsWithChildrenCountCte = new SelectClause(null,
            IAutomationAppsQueries.WorkflowMonitorSelectColumnsFromJobs(),
            new From(new TableSourceJoin(
                UseDynamicTable(Insights.Jobs),
                new TableAlias(AutomationCte.CountChildrenJobs),
                JoinType.LeftOuter,
                new BooleanOperatorEqual(
                    new ColumnReference(Insights.Jobs.JobKey),
                    new ColumnReference(AutomationCte.CountChildrenJobs.ParentJobKey)
                ))),
            new Where(
                new AndNode([
                    IAutomationAppsQueries.FilterByTenantKey(Insights.Jobs, tenantId),
                    new BooleanOperatorEqual(new ColumnReference(Insights.Jobs.FolderId),
                        new ParameterValue(folderId, new DataTypeNumeric()))
                ])
            )
        );
        // Counts jobs per ParentJobKey across the whole tenant, without a folder filter. A parent
        // therefore counts children that ran in any folder.
        var jobsWithParentKeyAndCountChildJobsCte = new SelectClause(null,
            [
                new ColumnExpression(new CountStar(), new ColumnAlias(AutomationCte.CountChildrenJobs.JobCount.ColumnName)),
                new ColumnExpression(new ColumnReference(Insights.Jobs.ParentJobKey), null)
            ],
            new From(UseDynamicTable(Insights.Jobs)),
            new Where(IAutomationAppsQueries.FilterByTenantKey(Insights.Jobs, tenantId)),
            new GroupBy(new ColumnReference(Insights.Jobs.ParentJobKey))
        );

        // CountChildrenJobs is listed first because the JobsWithProcessIdLrwf CTE reads from it.
        var withPart = new With([
            new CommonTableExpression(
                new TableAlias(AutomationCte.CountChildrenJobs),
                jobsWithParentKeyAndCountChildJobsCte),
            new CommonTableExpression(
                new TableAlias(AutomationCte.JobsWithProcessIdLrwf),
                jobsWithChildrenCountCte)
            ]);

        // Groups by the computed ProcessId. The helper adds the parent-key, job-count and
        // recent-job-count expressions to the shared workflow-monitor columns.
        return new SelectClause(null,
            IAutomationAppsQueries.SelectColumnsFromJobsWithProcessIdCte([
                IAutomationAppsQueries.WorkflowMonitorHasParentKeyColumnExpression,
                IAutomationAppsQueries.WorkflowMonitorCountJobsColumnExpression,
                IAutomationAppsQueries.WorkflowMonitorRecentJobsCountColumnExpression
            ]),
            new From(new TableAlias(AutomationCte.JobsWithProcessIdLrwf)),
            string.IsNullOrEmpty(searchTerm)
                ? null
                : new Where(
                    IAutomationAppsQueries.FilterBySearchTerm(AutomationCte.JobsWithProcessIdLrwf.DisplayName,
                        searchTerm)),
            new GroupBy(new ColumnReference(AutomationCte.JobsWithProcessIdLrwf.ProcessId)),
            withPart,
            null,
            new Limit(new ParameterValue(limit, new DataTypeNumeric()),
                new ParameterValue(skip, new DataTypeNumeric())));
    }

    /// <summary>
    /// Pages over the caller's folder list in memory, not over query rows. With 10 folders, skip 5
    /// and limit 3, only folders 6 to 8 go into the IN list.
    /// </summary>
    public IQuery GetQueryNonEmptyFoldersForUser(TenantId tenantId,
        IEnumerable<ExtendedFolderDto> orchestratorFolders, string? searchTerm, int skip, int limit)
    {
        var where = new List<IBooleanExpression>
        {
            // If the page is empty, the IN expression list is built with zero values.
            new InOperator(new ColumnReference(Insights.Jobs.FolderId),
                new ExpressionList(
                    orchestratorFolders.Skip(skip).Take(limit)
                        .Select(x => new ParameterValue(x.Id, new DataTypeNumeric())).ToList())),
            IAutomationAppsQueries.FilterByTenantKey(Insights.Jobs, tenantId)
        };
        // The search term is matched against ProcessName here. The other listing queries match it
        // against DisplayName.
        if (!string.IsNullOrEmpty(searchTerm))
        {
            where.Add(IAutomationAppsQueries.FilterBySearchTerm(Insights.Jobs.ProcessName, searchTerm));
        }

        // DISTINCT collapses each folder's many job rows into one Folder/FolderId pair, sorted by
        // folder name ascending.
        var selectExpression = new SelectClause(new Distinct(),
            [
                new ColumnExpression(new ColumnReference(Insights.Jobs.Folder), null),
                new ColumnExpression(new ColumnReference(Insights.Jobs.FolderId), null)
            ],
            new From(UseDynamicTable(Insights.Jobs)),
            new Where(new AndNode(where)),
            null,
            null,
            new OrderBy(new ColumnReference(Insights.Jobs.Folder), SortOrder.Ascending));

        return selectExpression;
    }

    /// <summary>
    /// Returns one Folder/FolderId row per matching job, not per folder. Duplicates are not removed
    /// because there is no DISTINCT.
    /// </summary>
    public IQuery GetQueryAutomationAppFolderDetailsForProcess(TenantId tenantId, string processId)
    {
        // The tenant filter and the process-id filter are combined with AND.
        var where1 = new Where(
            new AndNode([
                IAutomationAppsQueries.FilterByTenantKey(Insights.Jobs, tenantId),
                IAutomationAppsQueries.FilterByProcessId(Insights.Jobs, processId)
            ]));

        return new SelectClause(null,
            [
                new ColumnExpression(new ColumnReference(Insights.Jobs.Folder), null),
                new ColumnExpression(new ColumnReference(Insights.Jobs.FolderId), null)
            ],
            new From(UseDynamicTable(Insights.Jobs)),
            where1);
    }

    /// <summary>
    /// Finds the folders of queue items linked to the given processes. A job is linked when it is
    /// either the creator or the executor of the item.
    /// </summary>
    public IQuery GetQueryWorkflowMonitorFolderDataQueueItemsOfProcesses(TenantId tenantId,
        IEnumerable<string> processes)
    {
        // The inner join drops jobs with no queue items. The OR condition means one queue item can
        // match two jobs when its creator and executor differ.
        var from = new TableSourceJoin(
            UseDynamicTable(Insights.Jobs),
            new TableName(Insights.QueueItems),
            JoinType.Inner,
            new OrNode([
                new BooleanOperatorEqual(new ColumnReference(Insights.Jobs.JobKey),
                    new ColumnReference(Insights.QueueItems.CreatorJobKey)),
                new BooleanOperatorEqual(new ColumnReference(Insights.Jobs.JobKey),
                    new ColumnReference(Insights.QueueItems.ExecutorJobKey))
            ]));

        // The process-id column is aliased with JobsWithProcessIdLrwf's ProcessId name, so its
        // name matches the workflow-monitor list.
        return new SelectClause(new Distinct(),
            new List<IColumn>
            {
                new ColumnExpression(IAutomationAppsQueries.ComputeProcessIdColumn(Insights.Jobs),
                    new ColumnAlias(AutomationCte.JobsWithProcessIdLrwf.ProcessId.ColumnName)),
                new ColumnExpression(new ColumnReference(Insights.QueueItems.Folder), null),
                new ColumnExpression(new ColumnReference(Insights.QueueItems.FolderId), null)
            },
            new From(from),
            new Where(
                new AndNode([
                    IAutomationAppsQueries.FilterByTenantKey(Insights.Jobs, tenantId),
                    new InOperator(IAutomationAppsQueries.ComputeProcessIdColumn(Insights.Jobs),
                        new ExpressionList(processes
                            .Select(x => new ParameterValue(x, new DataTypeText()) as IExpression).ToList()))
                ])
            ));
    }

    /// <summary>
    /// Virtual, so a subclass can redirect table resolution. Every call builds a three-part
    /// reference: the default Db, then "DT_" plus the staging Db, then the table.
    /// </summary>
    public virtual ITableName UseDynamicTable(ExternalTable table) =>
        new DatabaseLevelResource(_pmcWarehouseOptions.Db, "DT_" + _insightsWarehouseOptions.Db, table);

    /// <summary>
    /// CASE gives 1 when the largest unique-message count is at most QueryConstants.MaxActivities,
    /// otherwise 0, and the result is cast to boolean. When no log rows joined, MAX is NULL, the
    /// comparison is not true, and the value is false.
    /// </summary>
    private static ColumnExpression AutomationAppSupportedColumnExpression() => new ColumnExpression(
        new Cast(new CaseWhen([
            new ConditionAndValue(
                new BooleanOperatorLessEqual(
                    new Max(new ColumnReference(ExternalDatabaseStructure.ProcessMining.RobotLogsMessageCount.NumberOfUniqueMessages)),
                    new ConstantInteger((long)QueryConstants.MaxActivities)
                ),
                new ConstantInteger(1)
            )
        ], new ConstantInteger(0)), new DataTypeBoolean()),
        new ColumnAlias("Supported"));

    /// <summary>
    /// True only when at least one ProcessesWithRecentJobs row joined, so MIN(JobKey) is not null,
    /// and the largest unique-message count is above 0. Either condition failing yields false.
    /// </summary>
    private static ColumnExpression AutomationAppHasDataColumnExpression() => new ColumnExpression(
        new Cast(new CaseWhen([
            new ConditionAndValue(
                new AndNode([
                    new Not(new IsNullOperator(new Min(new ColumnReference(AutomationCte.ProcessesWithRecentJobs.JobKey)))),
                    new BooleanOperatorGreater(
                        new Max(new ColumnReference(ExternalDatabaseStructure.ProcessMining.RobotLogsMessageCount.NumberOfUniqueMessages)),
                        new ConstantInteger(0)
                    )
                ]),
                new ConstantInteger(1)
            )
        ], new ConstantInteger(0)), new DataTypeBoolean()),
        new ColumnAlias("HasData"));

    /// <summary>
    /// folderId is optional. When it is null, only the tenant filter applies.
    /// </summary>
    private static CommonTableExpression AllProcessesAndJobs(TenantId tenantId, long? folderId)
    {
        var where = new List<IBooleanExpression> { IAutomationAppsQueries.FilterByTenantKey(Insights.Jobs, tenantId) };
        if (folderId.HasValue)
        {
            where.Add(new BooleanOperatorEqual(
                new ColumnReference(Insights.Jobs.FolderId),
                new ParameterValue(folderId, new DataTypeNumeric()))
            );
        }

        // Reads the jobs table through a plain TableName, not UseDynamicTable as the other
        // Insights.Jobs reads in this file do.
        return new CommonTableExpression(
            new TableAlias(AutomationCte.AllProcessesAndJobs),
            new SelectClause(null,
                [
                    new ColumnExpression(new ColumnReference(Insights.Jobs.TenantKey), null),
                    new ColumnExpression(new ColumnReference(Insights.Jobs.FolderId), null),
                    new ColumnExpression(new ColumnReference(Insights.Jobs.Folder), null),
                    new ColumnExpression(new ColumnReference(Insights.Jobs.ProcessName), null),
                    new ColumnExpression(new ColumnReference(Insights.Jobs.DisplayName), null),
                    new ColumnExpression(new ColumnReference(Insights.Jobs.JobKey), null),
                    new ColumnExpression(new ColumnReference(Insights.Jobs.StartTime), null)
                ],
                new From(new TableName(Insights.Jobs)),
                new Where(new AndNode(where))
            )
        );
    }

    /// <summary>
    /// Copies the key columns of AllProcessesAndJobs, keeping rows whose StartTime passes
    /// FilterByTimestampColumn with the argument 30. StartTime itself is not carried over.
    /// </summary>
    private static CommonTableExpression ProcessesWithRecentJobs() => new(
        new TableAlias(AutomationCte.ProcessesWithRecentJobs),
        new SelectClause(null,
            [
                new ColumnExpression(
                    new ColumnReference(AutomationCte.AllProcessesAndJobs.TenantKey), null),
                new ColumnExpression(
                    new ColumnReference(AutomationCte.AllProcessesAndJobs.FolderId), null),
                new ColumnExpression(
                    new ColumnReference(AutomationCte.AllProcessesAndJobs.ProcessName), null),
                new ColumnExpression(new ColumnReference(AutomationCte.AllProcessesAndJobs.DisplayName), null),
                new ColumnExpression(new ColumnReference(AutomationCte.AllProcessesAndJobs.JobKey), null)
            ],
            new From(new TableAlias(AutomationCte.AllProcessesAndJobs)),
            new Where(IAutomationAppsQueries.FilterByTimestampColumn(AutomationCte.AllProcessesAndJobs,
                AutomationCte.AllProcessesAndJobs.StartTime.ColumnName,
                30
            ))
        )
    );

    /// <summary>
    /// Both joins are left outer, so every AllProcessesAndJobs row survives even without recent
    /// jobs or log counts.
    /// </summary>
    private TableSourceJoin JoinCtesWithDynamicTable()
    {
        // The first join matches on ProcessName only. One job row can therefore pair with several
        // recent-job rows, which the Min/Max aggregates absorb.
        return new TableSourceJoin(
            new TableSourceJoin(
                new TableAlias(AutomationCte.AllProcessesAndJobs),
                new TableAlias(AutomationCte.ProcessesWithRecentJobs),
                JoinType.LeftOuter,
                new BooleanOperatorEqual(
                    new ColumnReference(AutomationCte.AllProcessesAndJobs.ProcessName),
                    new ColumnReference(AutomationCte.ProcessesWithRecentJobs.ProcessName)
                )
            ),
            UseDynamicTable(ExternalDatabaseStructure.ProcessMining.RobotLogsMessageCount),
            JoinType.LeftOuter,
            new AndNode([
                new BooleanOperatorEqual(
                    new ColumnReference(AutomationCte.ProcessesWithRecentJobs.TenantKey),
                    new ColumnReference(ExternalDatabaseStructure.ProcessMining.RobotLogsMessageCount.TenantKey)
                ),
                new BooleanOperatorEqual(
                    new ColumnReference(AutomationCte.ProcessesWithRecentJobs.FolderId),
                    new ColumnReference(ExternalDatabaseStructure.ProcessMining.RobotLogsMessageCount.OrganizationUnitId)
                ),
                new BooleanOperatorEqual(
                    new ColumnReference(AutomationCte.ProcessesWithRecentJobs.DisplayName),
                    new ColumnReference(ExternalDatabaseStructure.ProcessMining.RobotLogsMessageCount.ProcessName)
                )
            ])
        );
    }
}
