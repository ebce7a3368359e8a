/*
 * Builds query trees for two automation reports, one listing Action Center tasks and one giving
 * due-date results for queue items. LoadActionCenterTasks creates a WITH block whose first common
 * table expression filters tracker data by tenant, transactions and optional time bounds, and then
 * selects deduplicated tasks enriched with user counts. QueueItemDueDates returns a bare SELECT
 * that joins on the AutomationTrackerProcessed alias, so it only resolves inside a query that
 * already defines that table expression, such as the one built here.
 */
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.ExternalDatabaseStructure;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Services.Query.Services.Automation;

public static partial class AutomationDataQueries
{
    #region LoadActionCenterTasks
    /// <summary>
    /// Returns the query tree without running it; the start and end bounds default to null and are
    /// passed on unchanged to AutomationTrackerProcessed.
    /// </summary>
    public static IQuery LoadActionCenterTasks(
        TenantId tenantId,
        IEnumerable<string> transactions,
        DateTime? start = null,
        DateTime? end = null)
    {
        // Only the first table expression is built from the method's arguments, because the other
        // three builders take no parameters. The names given here are the aliases that the SELECT
        // below refers to, so renaming a schema entry changes both places.
        With with = new With(
        [
            new CommonTableExpression(
                new TableAlias(TransformedDataSchema.AutomationTrackerProcessed),
                AutomationTrackerProcessed(tenantId, transactions, start, end)),
            new CommonTableExpression(
                new TableAlias(TransformedDataSchema.TasksDeduplicated),
                TasksDeduplicated()),
            new CommonTableExpression(
                new TableAlias(TransformedDataSchema.TaskActivitiesDeduplicated),
                TaskActivitiesDeduplicated()),
            new CommonTableExpression(
                new TableAlias(TransformedDataSchema.TasksFromActivities),
                TasksFromActivities())
        ]);

        // A left outer join keeps every deduplicated task; NumberOfUsers is null for a task with
        // no matching TaskId in TasksFromActivities. Only TaskId is renamed, to
        // ActionCenterTaskId, and the other columns keep their source names. There is no WHERE or
        // GROUP BY clause, and the WITH block is attached through the sixth constructor argument.
        return new SelectClause(null,
        [
            new ColumnExpression(new ColumnReference(TransformedDataSchema.TasksDeduplicated.TaskId),
                new ColumnAlias(TransformedDataSchema.ActionCenterTasks.ActionCenterTaskId.ColumnName)),
            new ColumnExpression(new ColumnReference(TransformedDataSchema.TasksDeduplicated.Title)),
            new ColumnExpression(new ColumnReference(TransformedDataSchema.TasksDeduplicated.Catalog)),
            new ColumnExpression(new ColumnReference(TransformedDataSchema.TasksDeduplicated.Assignee)),
            new ColumnExpression(new ColumnReference(TransformedDataSchema.TasksDeduplicated.Action)),
            new ColumnExpression(new ColumnReference(TransformedDataSchema.TasksDeduplicated.CreationTimestamp)),
            new ColumnExpression(new ColumnReference(TransformedDataSchema.TasksDeduplicated.LastAssignedTimestamp)),
            new ColumnExpression(new ColumnReference(TransformedDataSchema.TasksDeduplicated.CompletionTimestamp)),
            new ColumnExpression(new ColumnReference(TransformedDataSchema.TasksDeduplicated.IsCompleted)),
            new ColumnExpression(new ColumnReference(TransformedDataSchema.TasksDeduplicated.Priority)),
            new ColumnExpression(new ColumnReference(TransformedDataSchema.TasksDeduplicated.Status)),
            new ColumnExpression(new ColumnReference(TransformedDataSchema.TasksDeduplicated.Type)),
            new ColumnExpression(new ColumnReference(TransformedDataSchema.TasksDeduplicated.AssigningTime)),
            new ColumnExpression(new ColumnReference(TransformedDataSchema.TasksDeduplicated.CompletionTime)),
            new ColumnExpression(new ColumnReference(TransformedDataSchema.TasksFromActivities.NumberOfUsers))
        ], new From(new TableSourceJoin(
                new TableAlias(TransformedDataSchema.TasksDeduplicated),
                new TableAlias(TransformedDataSchema.TasksFromActivities),
                JoinType.LeftOuter,
                new BooleanOperatorEqual(new ColumnReference(TransformedDataSchema.TasksDeduplicated.TaskId),
                    new ColumnReference(TransformedDataSchema.TasksFromActivities.TaskId)))),
            null, null, with, null, null);
    }

    #endregion

    #region QueueItemDueDates

    /// <summary>
    /// Each result row describes one queue item UniqueKey, and the row's values come from Min
    /// aggregates over the joined rows for that key.
    /// </summary>
    public static SelectClause QueueItemDueDates()
    {
        // The two CASE columns repeat the same conditions, so a change to one must be mirrored in
        // the other. For example, with a due date of 10:00, an end-processing time of 09:30 gives
        // "Completed in time" and true, and so does 10:00 because the comparison is
        // greater-or-equal. An end time of 10:15 gives "Overdue" and false. A null end time
        // matches neither branch, which gives "Not completed" and a null OnTime because that CASE
        // has no ELSE value. TimeDifference is the millisecond difference between the aggregated
        // due date and the aggregated end-processing time.
        IColumn[] columns =
        [
            new ColumnExpression(new ColumnReference(Insights.QueueItems.UniqueKey),
                new ColumnAlias(TransformedDataSchema.QueueItemDueDates.QueueItemId.ColumnName)),
            new ColumnExpression(new Min(new ColumnReference(Insights.QueueItems.QueueName)),
                new ColumnAlias(TransformedDataSchema.QueueItemDueDates.DueDate.ColumnName)),
            new ColumnExpression(new Min(new ColumnReference(Insights.QueueItems.DueDate)),
                new ColumnAlias(TransformedDataSchema.QueueItemDueDates.ExpectedTimestamp.ColumnName)),
            new ColumnExpression(new Min(new ColumnReference(Insights.QueueItems.EndProcessing)),
                new ColumnAlias(TransformedDataSchema.QueueItemDueDates.ActualTimestamp.ColumnName)),
            new ColumnExpression(
                new CaseWhen(
                    [
                        new(new AndNode(
                            [
                                new Not(new IsNullOperator(
                                    new Min(new ColumnReference(Insights.QueueItems.EndProcessing)))),
                                new BooleanOperatorGreaterEqual(
                                    new Min(new ColumnReference(Insights.QueueItems.DueDate)),
                                    new Min(new ColumnReference(Insights.QueueItems.EndProcessing)))
                            ]),
                            new ConstantText("Completed in time")),
                        new(new AndNode(
                            [
                                new Not(new IsNullOperator(
                                    new Min(new ColumnReference(Insights.QueueItems.EndProcessing)))),
                                new BooleanOperatorLess(
                                    new Min(new ColumnReference(Insights.QueueItems.DueDate)),
                                    new Min(new ColumnReference(Insights.QueueItems.EndProcessing)))
                            ]),
                            new ConstantText("Overdue"))
                    ],
                    new ConstantText("Not completed")),
                new ColumnAlias(TransformedDataSchema.QueueItemDueDates.DueDateStatus.ColumnName)),
            new ColumnExpression(
                new CaseWhen(
                    [
                        new(new AndNode(
                            [
                                new Not(new IsNullOperator(
                                    new Min(new ColumnReference(Insights.QueueItems.EndProcessing)))),
                                new BooleanOperatorGreaterEqual(
                                    new Min(new ColumnReference(Insights.QueueItems.DueDate)),
                                    new Min(new ColumnReference(Insights.QueueItems.EndProcessing)))
                            ]),
                            new Cast(new ConstantText("true"),
                                new DataTypeBoolean())),
                        new(new AndNode(
                            [
                                new Not(new IsNullOperator(
                                    new Min(new ColumnReference(Insights.QueueItems.EndProcessing)))),
                                new BooleanOperatorLess(
                                    new Min(new ColumnReference(Insights.QueueItems.DueDate)),
                                    new Min(new ColumnReference(Insights.QueueItems.EndProcessing)))
                            ]),
                            new Cast(new ConstantText("false"), new DataTypeBoolean()))
                    ],
                    null),
                new ColumnAlias(TransformedDataSchema.QueueItemDueDates.OnTime.ColumnName)),
            new ColumnExpression(
                new DateDiff(DateTimePart.MILLISECOND, new Min(new ColumnReference(Insights.QueueItems.DueDate)),
                    new Min(new ColumnReference(Insights.QueueItems.EndProcessing))),
                new ColumnAlias(TransformedDataSchema.QueueItemDueDates.TimeDifference.ColumnName))
        ];

        // An inner join drops queue items that have no AutomationTrackerProcessed row, and it can
        // repeat an item once for each tracker row, which the grouping below collapses.
        From from = new From(new TableSourceJoin(
            new TableName(Insights.QueueItems),
            new TableAlias(TransformedDataSchema.AutomationTrackerProcessed),
            JoinType.Inner,
            new BooleanOperatorEqual(
                new ColumnReference(Insights.QueueItems.UniqueKey),
                new ColumnReference(TransformedDataSchema.AutomationTrackerProcessed.QueueItemId))));

        // Grouping by UniqueKey alone is why every other selected column must be wrapped in Min.
        IGroupBy groupBy = new GroupBy(new ColumnReference(Insights.QueueItems.UniqueKey));
        // The WHERE clause removes items that have no due date before grouping, so such items
        // never appear in the results, not even as "Not completed".
        return new SelectClause(null, columns, from,
            new Where(new Not(new IsNullOperator(new ColumnReference(Insights.QueueItems.DueDate)))),
            groupBy, null, null, null);
    }

    #endregion
}
