/*
 * Builds, without running it, a query tree that returns one row per queue item. A single common
 * table expression, computed from the tenant, the transaction list and the optional start and end,
 * is inner-joined to the insights queue items table on the item key. Rows are then grouped by that
 * key, and each other column is reduced with Min and renamed to the transformed queue item schema.
 * Integer codes for priority, status, exception type, review status and robot type become text
 * labels through CASE expressions, and two derived columns add an open flag and a processing time.
 */
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Services.Query.Services.Automation;

public static partial class AutomationDataQueries
{
    /// <summary>
    /// Returns an IQuery, not data. The caller decides how to render and run it. All four arguments
    /// are used only to build the common table expression, so they narrow the result only through
    /// the rows that expression yields. The inner join drops any queue item whose key has no
    /// matching QueueItemId in it.
    /// </summary>
    public static IQuery LoadQueueItems(
        TenantId tenantId,
        IEnumerable<string> transactions,
        DateTime? start,
        DateTime? end)
    {
        // The CTE is named with the same AutomationTrackerProcessed alias that the join below
        // references. Both must stay equal, or the join would point at a name the query never
        // defines. The with clause is passed as an argument to SelectClause rather than being
        // returned separately.
        var with = new With(
            new CommonTableExpression[]
            {
                new CommonTableExpression(
                    new TableAlias(TransformedDataSchema.AutomationTrackerProcessed),
                    AutomationTrackerProcessed(tenantId, transactions, start, end)
                )
            });

        // Grouping by UniqueKey forces every other selected column to be an aggregate. Min fills
        // that role, and it also collapses the duplicates the inner join makes when the CTE holds
        // several rows for one QueueItemId. Min works per column, so fields that differ between
        // duplicates need not come from the same row. Each labelled CASE list maps one integer to
        // one text. For example, a priority of 1 becomes "Normal". A code that matches no listed
        // value, such as a priority of 3, falls to the null else slot. The column order here sets
        // the order of the output columns.
        return new SelectClause(
            null,
            new IColumn[]
            {
                new ColumnExpression(
                    new ColumnReference(ExternalDatabaseStructure.Insights.QueueItems.UniqueKey),
                    new ColumnAlias(TransformedDataSchema.QueueItems.QueueItemId.ColumnName)),
                new ColumnExpression(
                    new Min(new ColumnReference(ExternalDatabaseStructure.Insights.QueueItems.Reference)),
                    new ColumnAlias(TransformedDataSchema.QueueItems.Reference.ColumnName)),
                new ColumnExpression(
                    new CaseWhen(
                        [
                            ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.QueueItems.Priority, 0, "High"),
                            ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.QueueItems.Priority, 1, "Normal"),
                            ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.QueueItems.Priority, 2, "Low")
                        ],
                        null),
                    new ColumnAlias(TransformedDataSchema.QueueItems.Priority.ColumnName)),
                new ColumnExpression(
                    new Min(new ColumnReference(ExternalDatabaseStructure.Insights.QueueItems.QueueName)),
                    new ColumnAlias(TransformedDataSchema.QueueItems.QueueName.ColumnName)),
                new ColumnExpression(
                    new Min(new ColumnReference(ExternalDatabaseStructure.Insights.QueueItems.CreatorJobKey)),
                    new ColumnAlias(TransformedDataSchema.QueueItems.CreatorJobId.ColumnName)),
                new ColumnExpression(
                    new Min(new ColumnReference(ExternalDatabaseStructure.Insights.QueueItems.ExecutorJobKey)),
                    new ColumnAlias(TransformedDataSchema.QueueItems.ExecutorJobId.ColumnName)),
                new ColumnExpression(
                    new Min(new ColumnReference(ExternalDatabaseStructure.Insights.QueueItems.DeferDate)),
                    new ColumnAlias(TransformedDataSchema.QueueItems.DeferDate.ColumnName)),
                new ColumnExpression(
                    new Min(new ColumnReference(ExternalDatabaseStructure.Insights.QueueItems.DueDate)),
                    new ColumnAlias(TransformedDataSchema.QueueItems.DueDate.ColumnName)),
                new ColumnExpression(
                    new Min(new ColumnReference(ExternalDatabaseStructure.Insights.QueueItems.CreationTime)),
                    new ColumnAlias(TransformedDataSchema.QueueItems.CreationTimestamp.ColumnName)),
                new ColumnExpression(
                    new Min(new ColumnReference(ExternalDatabaseStructure.Insights.QueueItems.StartProcessing)),
                    new ColumnAlias(TransformedDataSchema.QueueItems.StartProcessing.ColumnName)),
                new ColumnExpression(
                    new Min(new ColumnReference(ExternalDatabaseStructure.Insights.QueueItems.EndProcessing)),
                    new ColumnAlias(TransformedDataSchema.QueueItems.EndProcessing.ColumnName)),
                new ColumnExpression(
                    new Min(new ColumnReference(ExternalDatabaseStructure.Insights.QueueItems.Progress)),
                    new ColumnAlias(TransformedDataSchema.QueueItems.Progress.ColumnName)),
                new ColumnExpression(
                    new CaseWhen(
                        [
                            ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.QueueItems.ProcessingStatus, 0, "New"),
                            ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.QueueItems.ProcessingStatus, 1, "In progress"),
                            ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.QueueItems.ProcessingStatus, 2, "Failed"),
                            ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.QueueItems.ProcessingStatus, 3, "Successful"),
                            ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.QueueItems.ProcessingStatus, 4, "Abandoned"),
                            ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.QueueItems.ProcessingStatus, 5, "Retried"),
                            ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.QueueItems.ProcessingStatus, 6, "Deleted")
                        ],
                        null),
                    new ColumnAlias(TransformedDataSchema.QueueItems.ProcessingStatus.ColumnName)),
                new ColumnExpression(
                    new CaseWhen(
                        [
                            ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.QueueItems.ProcessingExceptionType, 0, "Application exception"),
                            ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.QueueItems.ProcessingExceptionType, 1, "Business exception")
                        ],
                        null),
                    new ColumnAlias(TransformedDataSchema.QueueItems.ProcessingExceptionType.ColumnName)),
                new ColumnExpression(
                    new Min(new ColumnReference(ExternalDatabaseStructure.Insights.QueueItems.ProcessingExceptionReason)),
                    new ColumnAlias(TransformedDataSchema.QueueItems.ProcessingExceptionReason.ColumnName)),
                new ColumnExpression(
                    new Min(new ColumnReference(ExternalDatabaseStructure.Insights.QueueItems.RetryNumber)),
                    new ColumnAlias(TransformedDataSchema.QueueItems.RetryNumber.ColumnName)),
                new ColumnExpression(
                    new CaseWhen(
                        [
                            ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.QueueItems.ReviewStatus, 0, "None"),
                            ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.QueueItems.ReviewStatus, 1, "In review"),
                            ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.QueueItems.ReviewStatus, 2, "Verified"),
                            ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.QueueItems.ReviewStatus, 3, "Retried")
                        ],
                        null),
                    new ColumnAlias(TransformedDataSchema.QueueItems.ReviewStatus.ColumnName)),
                new ColumnExpression(
                    new Min(new ColumnReference(ExternalDatabaseStructure.Insights.QueueItems.ReviewerUserName)),
                    new ColumnAlias(TransformedDataSchema.QueueItems.Reviewer.ColumnName)),
                new ColumnExpression(
                    new CaseWhen(
                        [
                            ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.QueueItems.RobotType, 0, "Non production"),
                            ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.QueueItems.RobotType, 1, "Attended"),
                            ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.QueueItems.RobotType, 2, "Unattended"),
                            ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.QueueItems.RobotType, 3, "Studio"),
                            ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.QueueItems.RobotType, 4, "StudioX"),
                            ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.QueueItems.RobotType, 5, "Headless"),
                            ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.QueueItems.RobotType, 6, "StudioPro"),
                            ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.QueueItems.RobotType, 7, "Test automation")
                        ],
                        null),
                    new ColumnAlias(TransformedDataSchema.QueueItems.RobotType.ColumnName)),
                new ColumnExpression(
                    new Min(new ColumnReference(ExternalDatabaseStructure.Insights.QueueItems.RobotName)),
                    new ColumnAlias(TransformedDataSchema.QueueItems.RobotName.ColumnName)),
                new ColumnExpression(
                    new CaseWhen(
                        [
                            new ConditionAndValue(
                                new OrNode(
                                    [
                                        new BooleanOperatorEqual(
                                            new Min(new ColumnReference(ExternalDatabaseStructure.Insights.QueueItems.ProcessingStatus)),
                                            new ConstantInteger(0L)),
                                        new BooleanOperatorEqual(
                                            new Min(new ColumnReference(ExternalDatabaseStructure.Insights.QueueItems.ProcessingStatus)),
                                            new ConstantInteger(1L))
                                    ]),
                                new Cast(new ConstantText("true"), new DataTypeBoolean()))
                        ],
                        new Cast(new ConstantText("false"), new DataTypeBoolean())),
                    new ColumnAlias(TransformedDataSchema.QueueItems.IsOpen.ColumnName)),
                new ColumnExpression(
                    new DateDiff(
                        DateTimePart.MILLISECOND,
                        new Min(new ColumnReference(ExternalDatabaseStructure.Insights.QueueItems.StartProcessing)),
                        new Min(new ColumnReference(ExternalDatabaseStructure.Insights.QueueItems.EndProcessing))),
                    new ColumnAlias(TransformedDataSchema.QueueItems.ProcessingTime.ColumnName))
            },
            new From(
                new TableSourceJoin(
                    new TableName(ExternalDatabaseStructure.Insights.QueueItems),
                    new TableAlias(TransformedDataSchema.AutomationTrackerProcessed),
                    JoinType.Inner,
                    new BooleanOperatorEqual(
                        new ColumnReference(ExternalDatabaseStructure.Insights.QueueItems.UniqueKey),
                        new ColumnReference(TransformedDataSchema.AutomationTrackerProcessed.QueueItemId))
                )
            ),
            null,
            new GroupBy(
                new ColumnReference(ExternalDatabaseStructure.Insights.QueueItems.UniqueKey)
            ),
            with,
            null,
            null);
    }
}
