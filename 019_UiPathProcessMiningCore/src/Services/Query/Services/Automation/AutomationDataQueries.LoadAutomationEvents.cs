/*
 * Assembles a query tree, not SQL text, that returns automation events for a tenant's selected
 * transactions. A WITH clause defines ten common table expressions. Only the first receives the
 * transaction list and the optional start and end bounds, and only the last receives the tenant
 * again, so any use of these inputs happens inside those expressions. The outer SELECT starts from
 * the Transactions expression and left-joins the others. It renames several source columns to the
 * AutomationEvents column names so the result matches that schema. Because every join is left
 * outer, a transaction with no matching event or job still yields a row with nulls.
 */
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Services.Query.Services.Automation;

public static partial class AutomationDataQueries
{
    /// <summary>
    /// Start and end events are paired on OperationId, and object interactions and both job tables
    /// are matched through the start event's OperationId or JobId. A start event with no end event
    /// therefore keeps a null EventEnd. If any joined table holds several rows for one key, the
    /// event row repeats once per match. Queue item and Action Center task ids prefer the start
    /// event value and fall back to the end event, so a null start value with an end value of 42
    /// gives 42. Run status joins on transaction id with RowNumber = 1 in the ON clause, so
    /// unmatched transactions keep their rows rather than being dropped.
    /// </summary>
    public static IQuery LoadAutomationEvents(TenantId tenantId, IEnumerable<string> transactions,
        DateTime? start, DateTime? end)
        => new SelectClause(null, [
            new ColumnExpression(
                new ColumnReference(TransformedDataSchema.Transactions.TransactionId),
                new ColumnAlias(TransformedDataSchema.AutomationEvents.TraceId.ColumnName)),
            new ColumnExpression(
                new ColumnReference(TransformedDataSchema.Transactions.Transaction),
                new ColumnAlias(TransformedDataSchema.AutomationEvents.Process.ColumnName)),
            new ColumnExpression(
                new ColumnReference(TransformedDataSchema.StartEvents.OperationId),
                new ColumnAlias(TransformedDataSchema.AutomationEvents.EventId.ColumnName)),
            new ColumnExpression(
                new ColumnReference(TransformedDataSchema.StartEvents.ParentOperationId),
                new ColumnAlias(TransformedDataSchema.AutomationEvents.ParentEventId.ColumnName)),
            new ColumnExpression(
                new ColumnReference(TransformedDataSchema.StartEvents.Operation),
                new ColumnAlias(TransformedDataSchema.AutomationEvents.Task.ColumnName)),
            new ColumnExpression(new ColumnReference(TransformedDataSchema.StartEvents.EventStart)),
            new ColumnExpression(new ColumnReference(TransformedDataSchema.EndEvents.EventEnd)),
            new ColumnExpression(new ColumnReference(TransformedDataSchema.ObjectInteractions.ObjectId)),
            new ColumnExpression(new ColumnReference(TransformedDataSchema.ObjectInteractions.ObjectType)),
            new ColumnExpression(new ColumnReference(TransformedDataSchema.ObjectInteractions.ObjectInteraction)),
            new ColumnExpression(new ColumnReference(TransformedDataSchema.ObjectInteractions.ObjectProperties)),
            new ColumnExpression(new ColumnReference(TransformedDataSchema.JobsDeduplicated.AutomationName)),
            new ColumnExpression(
                new ColumnReference(TransformedDataSchema.JobsDeduplicated.ProcessType),
                new ColumnAlias(TransformedDataSchema.AutomationEvents.AutomationType.ColumnName)),
            new ColumnExpression(new ColumnReference(TransformedDataSchema.JobsDeduplicated.JobSource)),
            new ColumnExpression(new ColumnReference(TransformedDataSchema.JobsDeduplicated.JobInfo)),
            new ColumnExpression(
                new ColumnReference(TransformedDataSchema.JobsFromEvents.ProcessVersion),
                new ColumnAlias(TransformedDataSchema.AutomationEvents.AutomationVersion.ColumnName)),
            new ColumnExpression(new ColumnReference(TransformedDataSchema.JobsFromEvents.HostMachineName)),
            new ColumnExpression(new ColumnReference(TransformedDataSchema.JobsFromEvents.RobotName)),
            new ColumnExpression(new ColumnReference(TransformedDataSchema.JobsFromEvents.RobotType)),
            new ColumnExpression(new ColumnReference(TransformedDataSchema.StartEvents.JobId)),
            new ColumnExpression(
                new Coalesce([
                    new ColumnReference(TransformedDataSchema.StartEvents.QueueItemId),
                    new ColumnReference(TransformedDataSchema.EndEvents.QueueItemId)
                ]),
                new ColumnAlias(TransformedDataSchema.AutomationEvents.QueueItemId.ColumnName)),
            new ColumnExpression(
                new Coalesce([
                    new ColumnReference(TransformedDataSchema.StartEvents.TaskId),
                    new ColumnReference(TransformedDataSchema.EndEvents.TaskId)
                ]),
                new ColumnAlias(TransformedDataSchema.AutomationEvents.ActionCenterTaskId.ColumnName)),
            new ColumnExpression(new ColumnReference(TransformedDataSchema.ProcessRunsWithRowNumber.TraceStatus)),
            new ColumnExpression(new ColumnReference(TransformedDataSchema.ProcessRunsWithRowNumber.TracePackageVersion)),
        ], new From(new TableSourceJoin(new TableSourceJoin(
                new TableSourceJoin(new TableSourceJoin(
                    new TableSourceJoin(new TableSourceJoin(
                        new TableAlias(TransformedDataSchema.Transactions),
                        new TableAlias(TransformedDataSchema.StartEvents),
                        JoinType.LeftOuter,
                        new BooleanOperatorEqual(
                            new ColumnReference(TransformedDataSchema.Transactions.TransactionId),
                            new ColumnReference(TransformedDataSchema.StartEvents.TransactionId))),
                    new TableAlias(TransformedDataSchema.EndEvents),
                    JoinType.LeftOuter,
                    new BooleanOperatorEqual(
                        new ColumnReference(TransformedDataSchema.StartEvents.OperationId),
                        new ColumnReference(TransformedDataSchema.EndEvents.OperationId))),
                new TableAlias(TransformedDataSchema.ObjectInteractions),
                JoinType.LeftOuter,
                new BooleanOperatorEqual(
                    new ColumnReference(TransformedDataSchema.StartEvents.OperationId),
                    new ColumnReference(TransformedDataSchema.ObjectInteractions.OperationId))),
                new TableAlias(TransformedDataSchema.JobsDeduplicated),
                JoinType.LeftOuter,
                new BooleanOperatorEqual(
                    new ColumnReference(TransformedDataSchema.StartEvents.JobId),
                    new ColumnReference(TransformedDataSchema.JobsDeduplicated.JobId))),
            new TableAlias(TransformedDataSchema.JobsFromEvents),
            JoinType.LeftOuter,
            new BooleanOperatorEqual(
                new ColumnReference(TransformedDataSchema.StartEvents.JobId),
                new ColumnReference(TransformedDataSchema.JobsFromEvents.JobId))),
            new TableAlias(TransformedDataSchema.ProcessRunsWithRowNumber),
            JoinType.LeftOuter,
            new AndNode([
                new BooleanOperatorEqual(
                    new ColumnReference(TransformedDataSchema.ProcessRunsWithRowNumber.RowNumber),
                    new ConstantInteger(1)),
                new BooleanOperatorEqual(
                    new ColumnReference(TransformedDataSchema.Transactions.TransactionId),
                    new ColumnReference(TransformedDataSchema.ProcessRunsWithRowNumber.TraceId))
                ]))),
        null,
        null,
        new With([
            new CommonTableExpression(new TableAlias(TransformedDataSchema.AutomationTrackerProcessed),
                AutomationTrackerProcessed(tenantId, transactions, start, end)),
            new CommonTableExpression(new TableAlias(TransformedDataSchema.Transactions), Transactions()),
            new CommonTableExpression(new TableAlias(TransformedDataSchema.StartEvents), StartEvents()),
            new CommonTableExpression(new TableAlias(TransformedDataSchema.EndEvents), EndEvents()),
            new CommonTableExpression(new TableAlias(TransformedDataSchema.ObjectInteractions), ObjectInteractions()),
            new CommonTableExpression(new TableAlias(TransformedDataSchema.JobsDeduplicated), JobsDeduplicated()),
            new CommonTableExpression(new TableAlias(TransformedDataSchema.JobEventsDeduplicated), JobEventsDeduplicated()),
            new CommonTableExpression(new TableAlias(TransformedDataSchema.JobEventsWithOrder), JobEventsWithOrder()),
            new CommonTableExpression(new TableAlias(TransformedDataSchema.JobsFromEvents), JobsFromEvents()),
            new CommonTableExpression(new TableAlias(TransformedDataSchema.ProcessRunsWithRowNumber), ProcessRunsWithRowNum(tenantId))
        ]), null, null);
}
