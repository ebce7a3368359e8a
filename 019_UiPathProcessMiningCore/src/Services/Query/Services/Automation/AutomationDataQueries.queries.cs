/*
 * Builds two SELECT statements as query syntax trees that turn raw task SLA configuration rows
 * into per-task due-date facts. The first joins the SLA configs to the deduplicated tasks and
 * collapses them to one row per config key, carrying the task timestamps and type along. The
 * second reads from the relation named TaskSlaConfigsDeduplicated, whose column names are the
 * aliases the first query assigns. Its output is readable due-date labels, expected and actual
 * timestamps, status and overdue action. The first query's result must therefore exist under that
 * name before the second runs. Both queries also depend on TasksDeduplicated.
 */
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Services.Query.Services.Automation;

public static partial class AutomationDataQueries
{
    /// <summary>
    /// Inner-joins TaskSlaConfigs to TasksDeduplicated where the config's TaskKey equals the task's
    /// TaskId, so configs with no matching task are dropped. Grouping by the config Key wraps every
    /// output column in MIN, because only aggregates may appear beside a GROUP BY. If several
    /// joined rows share one Key, each column's minimum is taken on its own, so one output row may
    /// combine values from different input rows. Task type and the creation, last-assigned and
    /// completion timestamps come from the task side so that the next query can compute due dates
    /// without another join.
    /// </summary>
    public static SelectClause TaskSlaConfigsDeduplicated()
        => new(distinct: null,
            columns:
            [
                new ColumnExpression(
                    new Min(
                        new ColumnReference(ExternalDatabaseStructure.Insights.TaskSlaConfigs.TaskKey)),
                    new ColumnAlias(TransformedDataSchema.TaskSlaConfigsDeduplicated.TaskId.ColumnName)),

                new ColumnExpression(
                    new Min(
                        new ColumnReference(ExternalDatabaseStructure.Insights.TaskSlaConfigs.StartCriteria)),
                    new ColumnAlias(TransformedDataSchema.TaskSlaConfigsDeduplicated.StartCriteria.ColumnName)),

                new ColumnExpression(
                    new Min(
                        new ColumnReference(ExternalDatabaseStructure.Insights.TaskSlaConfigs.EndCriteria)),
                    new ColumnAlias(TransformedDataSchema.TaskSlaConfigsDeduplicated.EndCriteria.ColumnName)),

                new ColumnExpression(
                    new Min(
                        new ColumnReference(ExternalDatabaseStructure.Insights.TaskSlaConfigs.Timer)),
                    new ColumnAlias(TransformedDataSchema.TaskSlaConfigsDeduplicated.Timer.ColumnName)),

                new ColumnExpression(
                    new Min(
                        new ColumnReference(ExternalDatabaseStructure.Insights.TaskSlaConfigs.ActionData)),
                    new ColumnAlias(TransformedDataSchema.TaskSlaConfigsDeduplicated.ActionData.ColumnName)),

                new ColumnExpression(
                    new Min(
                        new ColumnReference(ExternalDatabaseStructure.Insights.TaskSlaConfigs.Status)),
                    new ColumnAlias(TransformedDataSchema.TaskSlaConfigsDeduplicated.Status.ColumnName)),

                new ColumnExpression(
                    new Min(
                        new ColumnReference(TransformedDataSchema.TasksDeduplicated.Type)),
                    new ColumnAlias(TransformedDataSchema.TaskSlaConfigsDeduplicated.Type.ColumnName)),

                new ColumnExpression(
                    new Min(
                        new ColumnReference(TransformedDataSchema.TasksDeduplicated.CreationTimestamp)),
                    new ColumnAlias(TransformedDataSchema.TaskSlaConfigsDeduplicated.CreationTimestamp.ColumnName)),

                new ColumnExpression(
                    new Min(
                        new ColumnReference(TransformedDataSchema.TasksDeduplicated.LastAssignedTimestamp)),
                    new ColumnAlias(TransformedDataSchema.TaskSlaConfigsDeduplicated.LastAssignedTimestamp.ColumnName)),

                new ColumnExpression(
                    new Min(
                        new ColumnReference(TransformedDataSchema.TasksDeduplicated.CompletionTimestamp)),
                    new ColumnAlias(TransformedDataSchema.TaskSlaConfigsDeduplicated.CompletionTimestamp.ColumnName))
            ],
            from: new From(new TableSourceJoin(
                new TableName(ExternalDatabaseStructure.Insights.TaskSlaConfigs),
                new TableAlias(TransformedDataSchema.TasksDeduplicated),
                JoinType.Inner,
                new BooleanOperatorEqual(
                    new ColumnReference(ExternalDatabaseStructure.Insights.TaskSlaConfigs.TaskKey),
                    new ColumnReference(TransformedDataSchema.TasksDeduplicated.TaskId)))),
            where: null,
            groupBy: new GroupBy(new ColumnReference(ExternalDatabaseStructure.Insights.TaskSlaConfigs.Key)),
            with: null,
            orderBy: null,
            limit: null);

    /// <summary>
    /// Produces one row per deduplicated config, with no filtering or grouping. Each CASE has no
    /// default, so an unmatched code yields NULL. DueDate joins the task type with " task
    /// assignment" when EndCriteria is 1 and with " task completion" when it is 2.
    /// ExpectedTimestamp adds Timer minutes to CreationTimestamp when StartCriteria is 0, or to
    /// LastAssignedTimestamp when it is 1. For example, StartCriteria 0 with Timer 30 and creation
    /// at 10:00 gives 10:30. ActualTimestamp uses the same EndCriteria codes to pick either
    /// LastAssignedTimestamp or CompletionTimestamp. Status codes 0 to 3 map to labels, and the
    /// ActionData JSON field Outcome maps 0 to Notify and 1 to Reassign.
    /// </summary>
    public static SelectClause TaskDueDates()
        => new(distinct: null,
            columns:
            [
                new ColumnExpression(new ColumnReference(TransformedDataSchema.TaskSlaConfigsDeduplicated.TaskId)),

                new ColumnExpression(new CaseWhen(
                    [
                        new ConditionAndValue(
                            new BooleanOperatorEqual(
                                new ColumnReference(TransformedDataSchema.TaskSlaConfigsDeduplicated.EndCriteria),
                                new ConstantInteger(1)),
                            new Concat(
                            [
                                new ColumnReference(TransformedDataSchema.TaskSlaConfigsDeduplicated.Type),
                                new ConstantText(" task assignment")
                            ])),
                        new ConditionAndValue(
                            new BooleanOperatorEqual(
                                new ColumnReference(TransformedDataSchema.TaskSlaConfigsDeduplicated.EndCriteria),
                                new ConstantInteger(2)),
                            new Concat(
                            [
                                new ColumnReference(TransformedDataSchema.TaskSlaConfigsDeduplicated.Type),
                                new ConstantText(" task completion")
                            ])),
                    ],
                    @default: null),
                    new ColumnAlias(TransformedDataSchema.TaskDueDates.DueDate.ColumnName)),

                new ColumnExpression(new CaseWhen(
                    [
                        new ConditionAndValue(
                            new BooleanOperatorEqual(
                                new ColumnReference(TransformedDataSchema.TaskSlaConfigsDeduplicated.StartCriteria),
                                new ConstantInteger(0)),
                            new DateAdd(
                                DateTimePart.MINUTE,
                                new ColumnReference(TransformedDataSchema.TaskSlaConfigsDeduplicated.Timer),
                                new ColumnReference(TransformedDataSchema.TaskSlaConfigsDeduplicated.CreationTimestamp))),

                        new ConditionAndValue(
                            new BooleanOperatorEqual(
                                new ColumnReference(TransformedDataSchema.TaskSlaConfigsDeduplicated.StartCriteria),
                                new ConstantInteger(1)),
                            new DateAdd(
                                DateTimePart.MINUTE,
                                new ColumnReference(TransformedDataSchema.TaskSlaConfigsDeduplicated.Timer),
                                new ColumnReference(TransformedDataSchema.TaskSlaConfigsDeduplicated.LastAssignedTimestamp))),
                    ],
                    @default: null),
                    new ColumnAlias(TransformedDataSchema.TaskDueDates.ExpectedTimestamp.ColumnName)),

                new ColumnExpression(new CaseWhen(
                    [
                        new ConditionAndValue(
                            new BooleanOperatorEqual(
                                new ColumnReference(TransformedDataSchema.TaskSlaConfigsDeduplicated.EndCriteria),
                                new ConstantInteger(1)),
                            new ColumnReference(TransformedDataSchema.TaskSlaConfigsDeduplicated.LastAssignedTimestamp)),
                        new ConditionAndValue(
                            new BooleanOperatorEqual(
                                new ColumnReference(TransformedDataSchema.TaskSlaConfigsDeduplicated.EndCriteria),
                                new ConstantInteger(2)),
                            new ColumnReference(TransformedDataSchema.TaskSlaConfigsDeduplicated.CompletionTimestamp)),
                    ],
                    @default: null),
                    new ColumnAlias(TransformedDataSchema.TaskDueDates.ActualTimestamp.ColumnName)),

                new ColumnExpression(new CaseWhen(
                    [
                        ConditionValueIntegerMapping((ExternalDatabaseStructure.ExternalColumn)TransformedDataSchema.TaskSlaConfigsDeduplicated.Status, 0, "Overdue later"),
                        ConditionValueIntegerMapping((ExternalDatabaseStructure.ExternalColumn)TransformedDataSchema.TaskSlaConfigsDeduplicated.Status, 1, "Overdue soon"),
                        ConditionValueIntegerMapping((ExternalDatabaseStructure.ExternalColumn)TransformedDataSchema.TaskSlaConfigsDeduplicated.Status, 2, "Overdue"),
                        ConditionValueIntegerMapping((ExternalDatabaseStructure.ExternalColumn)TransformedDataSchema.TaskSlaConfigsDeduplicated.Status, 3, "Completed in time"),
                    ],
                    @default: null),
                    new ColumnAlias(TransformedDataSchema.TaskDueDates.DueDateStatus.ColumnName)),

                new ColumnExpression(new CaseWhen(
                    [
                        new ConditionAndValue(
                            new BooleanOperatorEqual(
                                new JsonExtractPathText(
                                    new ColumnReference(TransformedDataSchema.TaskSlaConfigsDeduplicated.ActionData),
                                    "Outcome"),
                                new ConstantInteger(0)),
                            new ConstantText("Notify")),
                        new ConditionAndValue(
                            new BooleanOperatorEqual(
                                new JsonExtractPathText(
                                    new ColumnReference(TransformedDataSchema.TaskSlaConfigsDeduplicated.ActionData),
                                    "Outcome"),
                                new ConstantInteger(1)),
                            new ConstantText("Reassign")),
                    ],
                @default: null),
                    new ColumnAlias(TransformedDataSchema.TaskDueDates.ActionOnOverdue.ColumnName))
            ],
            from: new From(new TableAlias(TransformedDataSchema.TaskSlaConfigsDeduplicated)),
            where: null,
            groupBy: null,
            with: null,
            orderBy: null,
            limit: null);
}
