/*
 * Builds SELECT query trees that reshape automation tracker rows and external Insights job tables
 * into derived result sets. EndEvents, ObjectInteractions and JobsDeduplicated read the
 * AutomationTrackerProcessed alias. JobEventsDeduplicated reads the JobsDeduplicated alias, and
 * JobEventsWithOrder reads JobEventsDeduplicated. Each query refers to the one before it by table
 * alias rather than nesting it. So those aliased result sets must be resolvable under the same
 * names wherever the queries are combined.
 */
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Services.Query.Services.Automation;

public static partial class AutomationDataQueries
{
    /// <summary>
    /// Keeps only tracker rows whose EventType equals the text "endOperation", and exposes their
    /// Timestamp under the EventEnd column name. There is no grouping or DISTINCT, so every
    /// matching tracker row yields one output row, duplicates included. The match is a plain
    /// equality against the constant, so a differently cased value does not qualify.
    /// </summary>
    public static SelectClause EndEvents() => new SelectClause(
        null, [
            new ColumnExpression(new ColumnReference(TransformedDataSchema.AutomationTrackerProcessed.OperationId)), 
            new ColumnExpression(new ColumnReference(TransformedDataSchema.AutomationTrackerProcessed.Timestamp), new ColumnAlias(TransformedDataSchema.EndEvents.EventEnd.ColumnName)),
            new ColumnExpression(new ColumnReference(TransformedDataSchema.AutomationTrackerProcessed.QueueItemId)),
            new ColumnExpression(new ColumnReference(TransformedDataSchema.AutomationTrackerProcessed.TaskId))
        ],
        from: new From(new TableAlias(TransformedDataSchema.AutomationTrackerProcessed)),
        where: new Where(new BooleanOperatorEqual(new ColumnReference(TransformedDataSchema.AutomationTrackerProcessed.EventType), new ConstantText("endOperation")))
    );

    /// <summary>
    /// Keeps only tracker rows whose EventType is "addObject" and passes through the object id,
    /// type and interaction columns. It renames Attributes to the ObjectProperties column name.
    /// Like EndEvents, it neither groups nor deduplicates, so repeated addObject rows for one
    /// operation all appear.
    /// </summary>
    public static SelectClause ObjectInteractions() => new SelectClause(
        null, [
            new ColumnExpression(new ColumnReference(TransformedDataSchema.AutomationTrackerProcessed.OperationId)),
            new ColumnExpression(new ColumnReference(TransformedDataSchema.AutomationTrackerProcessed.ObjectId)),
            new ColumnExpression(new ColumnReference(TransformedDataSchema.AutomationTrackerProcessed.ObjectType)),
            new ColumnExpression(new ColumnReference(TransformedDataSchema.AutomationTrackerProcessed.ObjectInteraction)),
            new ColumnExpression(new ColumnReference(TransformedDataSchema.AutomationTrackerProcessed.Attributes), new ColumnAlias(TransformedDataSchema.ObjectInteractions.ObjectProperties.ColumnName))
        ],
        from: new From(new TableAlias(TransformedDataSchema.AutomationTrackerProcessed)),
        where: new Where(new BooleanOperatorEqual(new ColumnReference(TransformedDataSchema.AutomationTrackerProcessed.EventType), new ConstantText("addObject"))));

    /// <summary>
    /// Yields one row per job key that appears in both Insights Jobs and the tracker's JobId
    /// column, because the join is inner. The join repeats a job once per matching tracker row, and
    /// grouping by JobKey collapses those repeats back to one row. Each non-key column therefore
    /// needs an aggregate. Min picks a single value even if the copies disagree. ProcessType codes
    /// 0 through 6 and JobSource codes 0 and 1 are turned into labels through CASE conditions built
    /// by ConditionValueIntegerMappingMinAggregate. Each condition pairs a code with its label, for
    /// example ProcessType 2 becomes "Agentic process".
    /// </summary>
    public static SelectClause JobsDeduplicated() => new SelectClause(
        null, [
            new ColumnExpression(new ColumnReference(ExternalDatabaseStructure.Insights.Jobs.JobKey), new ColumnAlias(TransformedDataSchema.JobsDeduplicated.JobId.ColumnName)), 
            new ColumnExpression(new Min(new ColumnReference(ExternalDatabaseStructure.Insights.Jobs.DisplayName)), new ColumnAlias(TransformedDataSchema.JobsDeduplicated.AutomationName.ColumnName)),
            new ColumnExpression(new CaseWhen([ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.Jobs.ProcessType, 0, "Undefined"), 
                ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.Jobs.ProcessType, 1, "Process"),
                ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.Jobs.ProcessType, 2, "Agentic process"), 
                ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.Jobs.ProcessType, 3, "App"),
                ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.Jobs.ProcessType, 4, "Agent"),
                ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.Jobs.ProcessType, 5, "Test automation process"),
                ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.Jobs.ProcessType, 6, "API")
                ]),
                new ColumnAlias(TransformedDataSchema.JobsDeduplicated.ProcessType.ColumnName)),
            new ColumnExpression(new CaseWhen([
                    ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.Jobs.JobSource, 0, "Manual"),
                    ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.Jobs.JobSource, 1, "Schedule")
                ]),
                new ColumnAlias(TransformedDataSchema.JobsDeduplicated.JobSource.ColumnName)),
            new ColumnExpression(new Min(new ColumnReference(ExternalDatabaseStructure.Insights.Jobs.Info)), new ColumnAlias(TransformedDataSchema.JobsDeduplicated.JobInfo.ColumnName)),
        ],
        from: new From(
            new TableSourceJoin(
                new TableName(ExternalDatabaseStructure.Insights.Jobs), 
                new TableAlias(TransformedDataSchema.AutomationTrackerProcessed), 
                JoinType.Inner, 
                new BooleanOperatorEqual(new ColumnReference(ExternalDatabaseStructure.Insights.Jobs.JobKey), new ColumnReference(TransformedDataSchema.AutomationTrackerProcessed.JobId)))),
        groupBy: new GroupBy(new ColumnReference(ExternalDatabaseStructure.Insights.Jobs.JobKey)));

    /// <summary>
    /// Takes job events only for jobs present in JobsDeduplicated, because the join is inner.
    /// JobsDeduplicated holds one row per job, so the join itself does not multiply events.
    /// Grouping by the event Id makes each event id appear once even if the source holds several
    /// rows for it. Every selected column, JobKey included, is wrapped in Min because none of them
    /// is the grouping column. RobotType codes 0 through 7 are mapped to labels the same way as the
    /// job columns. For example, code 2 gives "Unattended" and code 7 gives "Test automation".
    /// </summary>
    public static SelectClause JobEventsDeduplicated() => new SelectClause(
        null, [
            new ColumnExpression(new Min(new ColumnReference(ExternalDatabaseStructure.Insights.JobEvents.JobKey)), new ColumnAlias(TransformedDataSchema.JobEventsDeduplicated.JobId.ColumnName)), 
            new ColumnExpression(new Min(new ColumnReference(ExternalDatabaseStructure.Insights.JobEvents.Timestamp)), new ColumnAlias(TransformedDataSchema.JobEventsDeduplicated.Timestamp.ColumnName)),
            new ColumnExpression(new Min(new ColumnReference(ExternalDatabaseStructure.Insights.JobEvents.ProcessVersion)), new ColumnAlias(TransformedDataSchema.JobEventsDeduplicated.ProcessVersion.ColumnName)),
            new ColumnExpression(new Min(new ColumnReference(ExternalDatabaseStructure.Insights.JobEvents.HostMachineName)), new ColumnAlias(TransformedDataSchema.JobEventsDeduplicated.HostMachineName.ColumnName)),
            new ColumnExpression(new Min(new ColumnReference(ExternalDatabaseStructure.Insights.JobEvents.RobotName)), new ColumnAlias(TransformedDataSchema.JobEventsDeduplicated.RobotName.ColumnName)),
            new ColumnExpression(new CaseWhen([ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.JobEvents.RobotType, 0, "Non production"), 
                    ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.JobEvents.RobotType, 1, "Attended"),
                    ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.JobEvents.RobotType, 2, "Unattended"),
                    ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.JobEvents.RobotType, 3, "Studio"),
                    ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.JobEvents.RobotType, 4, "StudioX"),
                    ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.JobEvents.RobotType, 5, "Headless"),
                    ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.JobEvents.RobotType, 6, "StudioPro"),
                    ConditionValueIntegerMappingMinAggregate(ExternalDatabaseStructure.Insights.JobEvents.RobotType, 7, "Test automation")
                ]),
                new ColumnAlias(TransformedDataSchema.JobEventsDeduplicated.RobotType.ColumnName))],
        from: new From(
        new TableSourceJoin(
            new TableName(ExternalDatabaseStructure.Insights.JobEvents), 
            new TableAlias(TransformedDataSchema.JobsDeduplicated), 
            JoinType.Inner, 
            new BooleanOperatorEqual(new ColumnReference(ExternalDatabaseStructure.Insights.JobEvents.JobKey), new ColumnReference(TransformedDataSchema.JobsDeduplicated.JobId)))),
        groupBy: new GroupBy(new ColumnReference(ExternalDatabaseStructure.Insights.JobEvents.Id))
    );

    /// <summary>
    /// Numbers each job's events with ROW_NUMBER, partitioned by JobId and ordered by Timestamp
    /// descending, so the newest event of a job gets EventOrder 1. For example, events at 10:00,
    /// 10:05 and 10:07 get orders 3, 2 and 1. Events with equal timestamps within a job have no
    /// tie-breaker here, so their relative numbering is not fixed. The Timestamp itself is not
    /// selected, and no rows are filtered out, so every deduplicated event is kept.
    /// </summary>
    public static SelectClause JobEventsWithOrder() => new SelectClause(
        null,  [
            new ColumnExpression(new ColumnReference(TransformedDataSchema.JobEventsDeduplicated.JobId)), 
            new ColumnExpression(new ColumnReference(TransformedDataSchema.JobEventsDeduplicated.ProcessVersion)),
            new ColumnExpression(new ColumnReference(TransformedDataSchema.JobEventsDeduplicated.HostMachineName)),
            new ColumnExpression(new ColumnReference(TransformedDataSchema.JobEventsDeduplicated.RobotName)),
            new ColumnExpression(new ColumnReference(TransformedDataSchema.JobEventsDeduplicated.RobotType)),
            new ColumnExpression(new Over(new RowNumber(), new OverPartitionBy([new ColumnReference(TransformedDataSchema.JobEventsDeduplicated.JobId)]), new OrderBy(new ColumnReference(TransformedDataSchema.JobEventsDeduplicated.Timestamp), SortOrder.Descending)), new ColumnAlias(TransformedDataSchema.JobEventsWithOrder.EventOrder.ColumnName))
        ],
        from: new From(new TableAlias(TransformedDataSchema.JobEventsDeduplicated)));
}
