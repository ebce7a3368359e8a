#nullable enable
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.ExternalDatabaseStructure;
using static UiPath.ProcessMining.Core.ExternalDatabaseStructure.Insights;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Services.Query.Services.Automation;

public static partial class AutomationDataQueries
{
    /// <summary>
    /// Selects one row per job: only events whose EventOrder is 1 are kept, so each job contributes
    /// the version, host machine and robot details of its first ordered event. This relies on
    /// JobEventsWithOrder numbering each job's events from 1 with no ties; if two events share
    /// order 1, the job appears twice, and if none has order 1, the job is dropped.
    /// </summary>
    public static SelectClause JobsFromEvents() =>
        new(
            distinct: null,
            columns: new IColumn[]
            {
            new ColumnExpression
                (
                    Expression: new ColumnReference(TransformedDataSchema.JobEventsWithOrder.JobId),
                    Alias: null
                ),
                 new ColumnExpression
                (
                    Expression: new ColumnReference(TransformedDataSchema.JobEventsWithOrder.ProcessVersion),
                    Alias: null
                ),
                new ColumnExpression
                (
                    Expression: new ColumnReference(TransformedDataSchema.JobEventsWithOrder.HostMachineName),
                    Alias: null
                ),
                new ColumnExpression
                (
                    Expression: new ColumnReference(TransformedDataSchema.JobEventsWithOrder.RobotName),
                    Alias: null
                ),
                new ColumnExpression
                (
                    Expression: new ColumnReference(TransformedDataSchema.JobEventsWithOrder.RobotType),
                    Alias: null
                ),
            },
            from: new From(new TableAlias(TransformedDataSchema.JobEventsWithOrder)),
            where: new Where(
                     new BooleanOperatorEqual(
                       Lhs: new ColumnReference(TransformedDataSchema.JobEventsWithOrder.EventOrder),
                       Rhs: new ConstantInteger(1))
                      ),
            groupBy: null,
            with: null,
            orderBy: null,
            limit: null
        );

    public static SelectClause ProcessRunsWithRowNum(TenantId tenantId) =>
      new (
        distinct: null,
        columns: new IColumn[]
        {
            // Ingested contain a concatenation of the folder db id and the process (path and version).
            // This is used to match lineages. In english, this column is refered to as "Trace Package Version"
            new ColumnExpression
                (
                    Expression: new ColumnReference(ProcessRuns.PackageVersion),
                    Alias: new ColumnAlias(TransformedDataSchema.ProcessRunsWithRowNumber.TracePackageVersion.ColumnName)
                ),
            // The naming conflict is because canvas depends on naming trace package version to trace id. And TraceId is traditionally used in the Process Mining product to refer to what lineages refer to as Job Package Version.
            new ColumnExpression
                (
                    Expression: new Replace(new ColumnReference(ProcessRuns.InstanceId), new ConstantText("-"), new ConstantText(string.Empty)),
                    Alias: new ColumnAlias(TransformedDataSchema.ProcessRunsWithRowNumber.TraceId.ColumnName)
                ),
            // See core events for TraceStatus explanation.
            // For Orchestrator the pending/resuming/retrying can never be a final state for these purposes. As this reflects a transient state that is job not final.
            new ColumnExpression
                (
                    Expression: new CaseWhen(
                        [
                            ConditionValueStringMapping(ProcessRuns.Status, "Faulted", "Faulted"),
                            ConditionValueStringMapping(ProcessRuns.Status, "Cancelled", "Cancelled"),
                            ConditionValueStringMapping(ProcessRuns.Status, "Completed", "Completed"),
                            ConditionValueStringMapping(ProcessRuns.Status, "Paused", "Paused"),
                            new ConditionAndValue(
                                new OrNode(
                                    [
                                        new BooleanOperatorEqual(Lhs: new ColumnReference(ProcessRuns.Status), Rhs: new ConstantText("Running")),
                                        new IsNullOperator(Operand: new ColumnReference(ProcessRuns.Status))
                                    ]),
                                Value: new ConstantText("Running")),
                            new ConditionAndValue(
                                new InOperator(
                                    Operand: new ColumnReference(ProcessRuns.Status),
                                    Sequence: new ExpressionList(
                                        [
                                            new ConstantText("Pausing"),
                                            new ConstantText("Canceling"),
                                            new ConstantText("Resuming"),
                                            new ConstantText("Pending"),
                                            new ConstantText("Retrying")
                                        ])),
                                Value: new ConstantText("Transitioning")),
                        ],
                        @default: new ConstantText("Unknown")),
                    Alias: new ColumnAlias(TransformedDataSchema.ProcessRunsWithRowNumber.TraceStatus.ColumnName)
                ),
            new ColumnExpression
                (
                Expression: new Over(
                     new RowNumber(),
                     new OverPartitionBy(
                        [
                            new ColumnReference(ProcessRuns.InstanceId),
                        ]),// Ensures the rows for row number cannot have duplicates of the same instance id. For Job, this is a unique field that will be specific to this point.
                        new OrderBy(new ColumnReference(ProcessRuns.EventTimeUtc), SortOrder.Descending)
                    ),
                    Alias: new ColumnAlias(TransformedDataSchema.ProcessRunsWithRowNumber.RowNumber.ColumnName)
                )
        },
        from: new From(new TableName(ExternalDatabaseStructure.Insights.ProcessRuns.TableName)),
        where: new Where(new BooleanOperatorEqual(new Lower(new ColumnReference(ProcessRuns.TenantKey)), new ParameterValue(tenantId.ToString().ToLower(), new DataTypeText()))),
        groupBy: null,
        with: null,
        orderBy: null,
        limit: null);
}
