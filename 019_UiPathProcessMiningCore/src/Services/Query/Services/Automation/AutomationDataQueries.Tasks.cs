using System;
using System.Linq;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.ExternalDatabaseStructure;

namespace UiPath.ProcessMining.Core.Services.Query.Services.Automation;

public static partial class AutomationDataQueries
{
    /// <summary>
    /// The key is not unique, there are duplicates.
    /// This query removes the duplicates and combines the multiple records in a single record.
    /// </summary>
    public static SelectClause TasksDeduplicated()
        => new(
            columns: new IColumn[]
            {
                new ColumnExpression(new ColumnReference(ExternalDatabaseStructure.Insights.Tasks.Key), new ColumnAlias(TransformedDataSchema.TasksDeduplicated.TaskId.ColumnName)),
                new ColumnExpression(new Min(new ColumnReference(ExternalDatabaseStructure.Insights.Tasks.Title)), new ColumnAlias(TransformedDataSchema.TasksDeduplicated.Title.ColumnName)),
                new ColumnExpression(new Min(new ColumnReference(ExternalDatabaseStructure.Insights.Tasks.TaskCatalogName)), new ColumnAlias(TransformedDataSchema.TasksDeduplicated.Catalog.ColumnName)),
                new ColumnExpression(new Min(new ColumnReference(ExternalDatabaseStructure.Insights.Tasks.AssigneeFullName)), new ColumnAlias(TransformedDataSchema.TasksDeduplicated.Assignee.ColumnName)),
                new ColumnExpression(new Min(new ColumnReference(ExternalDatabaseStructure.Insights.Tasks.Action)), new ColumnAlias(TransformedDataSchema.TasksDeduplicated.Action.ColumnName)),
                new ColumnExpression(new Min(new ColumnReference(ExternalDatabaseStructure.Insights.Tasks.CreationTime)), new ColumnAlias(TransformedDataSchema.TasksDeduplicated.CreationTimestamp.ColumnName)),
                new ColumnExpression(new Min(new ColumnReference(ExternalDatabaseStructure.Insights.Tasks.LastAssignedTime)), new ColumnAlias(TransformedDataSchema.TasksDeduplicated.LastAssignedTimestamp.ColumnName)),
                new ColumnExpression(new Min(new ColumnReference(ExternalDatabaseStructure.Insights.Tasks.CompletionTime)), new ColumnAlias(TransformedDataSchema.TasksDeduplicated.CompletionTimestamp.ColumnName)),
                new ColumnExpression(new MinBoolean(new ColumnReference(ExternalDatabaseStructure.Insights.Tasks.IsTaskCompleted)), new ColumnAlias(TransformedDataSchema.TasksDeduplicated.IsCompleted.ColumnName)),
                new ColumnExpression(new CaseWhen(new[]
                {
                    ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.Tasks.Priority, 0, "Low"),
                    ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.Tasks.Priority, 1, "Medium"),
                    ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.Tasks.Priority, 2, "High"),
                    ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.Tasks.Priority, 3, "Critical")
                }), new ColumnAlias(TransformedDataSchema.TasksDeduplicated.Priority.ColumnName)),
                new ColumnExpression(new CaseWhen(new[]
                {
                    ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.Tasks.Status, 0, "Unassigned"),
                    ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.Tasks.Status, 1, "Pending"),
                    ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.Tasks.Status, 2, "Completed")
                }), new ColumnAlias(TransformedDataSchema.TasksDeduplicated.Status.ColumnName)),
                new ColumnExpression(new CaseWhen(new[]
                {
                    ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.Tasks.Type, 0, "Form"),
                    ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.Tasks.Type, 1, "External"),
                    ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.Tasks.Type, 2, "Document validation"),
                    ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.Tasks.Type, 3, "Document classification"),
                    ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.Tasks.Type, 4, "Data labeling"),
                    ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.Tasks.Type, 5, "App")
                }), new ColumnAlias(TransformedDataSchema.TasksDeduplicated.Type.ColumnName)),
                new ColumnExpression(new DateDiff(
                    Part: DateTimePart.MILLISECOND,
                    StartingDateTime: new Min(new ColumnReference(ExternalDatabaseStructure.Insights.Tasks.CreationTime)),
                    EndingDateTime: new Min(new ColumnReference(ExternalDatabaseStructure.Insights.Tasks.LastAssignedTime)))
                  , new ColumnAlias(TransformedDataSchema.TasksDeduplicated.AssigningTime.ColumnName)),
                new ColumnExpression(new DateDiff(
                    Part: DateTimePart.MILLISECOND,
                    StartingDateTime: new Min(new ColumnReference(ExternalDatabaseStructure.Insights.Tasks.CreationTime)),
                    EndingDateTime: new Min(new ColumnReference(ExternalDatabaseStructure.Insights.Tasks.CompletionTime)))
                  , new ColumnAlias(TransformedDataSchema.TasksDeduplicated.CompletionTime.ColumnName))
            },
            from: new From(new TableSourceJoin(new TableName(ExternalDatabaseStructure.Insights.Tasks), new TableAlias(TransformedDataSchema.AutomationTrackerProcessed), JoinType.Inner, new BooleanOperatorEqual(new ColumnReference(ExternalDatabaseStructure.Insights.Tasks.Key), new ColumnReference(TransformedDataSchema.AutomationTrackerProcessed.TaskId))))
          , groupBy: new GroupBy(new ColumnReference(ExternalDatabaseStructure.Insights.Tasks.Key)));

    /// <summary>
    /// This query is removing duplicates in activity table.
    /// Keeps only first occurence of the activity based on the key being the same. 
    /// </summary>
    public static SelectClause TaskActivitiesDeduplicated()
        => new(
            columns:
            [
                new ColumnExpression(new Min(new ColumnReference(ExternalDatabaseStructure.Insights.TaskActivities.TaskKey)),
                    new ColumnAlias(TransformedDataSchema.TaskActivitiesDeduplicated.TaskId.ColumnName)),
                new ColumnExpression(new Min(new ColumnReference(ExternalDatabaseStructure.Insights.TaskActivities.TargetUserId)),
                    new ColumnAlias(TransformedDataSchema.TaskActivitiesDeduplicated.UserId.ColumnName))
            ],
            from: new From(new TableSourceJoin(new TableName(ExternalDatabaseStructure.Insights.TaskActivities), new TableAlias(TransformedDataSchema.TasksDeduplicated), JoinType.Inner, new BooleanOperatorEqual(new ColumnReference(ExternalDatabaseStructure.Insights.TaskActivities.TaskKey), new ColumnReference(TransformedDataSchema.TasksDeduplicated.TaskId))))
          , groupBy: new GroupBy(new ColumnReference(ExternalDatabaseStructure.Insights.TaskActivities.Key)));

    /// <summary>
    /// Number of distinct users involved in each task, taken from the deduplicated task activities.
    /// </summary>
    public static SelectClause TasksFromActivities()
        => new(
            columns: new IColumn[]
            {
                new ColumnExpression(new ColumnReference(TransformedDataSchema.TaskActivitiesDeduplicated.TaskId), null),
                new ColumnExpression(new CountDistinct(new ColumnReference(TransformedDataSchema.TaskActivitiesDeduplicated.UserId)),
                    new ColumnAlias(TransformedDataSchema.TasksFromActivities.NumberOfUsers.ColumnName))
            },
            from: new From(new TableAlias((ExternalTable)TransformedDataSchema.TaskActivitiesDeduplicated)),
            groupBy: new GroupBy(new ColumnReference(TransformedDataSchema.TaskActivitiesDeduplicated.TaskId)));
}
