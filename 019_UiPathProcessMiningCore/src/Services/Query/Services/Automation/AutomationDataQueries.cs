/*
 * Builds SQL query trees for automation tracker data. TransactionsWithNameFromTenant picks a
 * tenant's transactions whose earliest event falls in an optional time window.
 * AutomationTrackerProcessed embeds that query as a common table expression, joins it back onto
 * the raw tracker rows, keeps only the requested transaction names and flattens JSON attributes
 * into columns. Transactions and StartEvents read from the AutomationTrackerProcessed alias rather
 * than building it, so the caller must make that alias resolvable where their output runs. The
 * methods keep no state and construct a new tree on each call.
 */
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Services.Query.Services.Automation;

public static partial class AutomationDataQueries
{
    /// <summary>
    /// Groups the tenant's tracker rows by TransactionId and reports one name per transaction
    /// through Min, so if rows of one id carry different names the smallest one wins. The time
    /// filters are attached to the GroupBy rather than the Where because they test the aggregate
    /// Min(Timestamp), so a transaction is judged by its earliest event alone. Example: with start
    /// 10:00 and end 12:00, a transaction with events at 11:00 and 13:00 is kept (min 11:00), while
    /// one with events at 09:00 and 11:00 is dropped (min 09:00).
    /// </summary>
    public static SelectClause TransactionsWithNameFromTenant(TenantId tenantId, DateTime? start, DateTime? end)
    {
        // Collects zero, one or two group-level conditions. They are joined with AND inside the
        // GroupBy below.
        var whereConditions = new List<IBooleanExpression>();
        if (start is not null)
        {
            // Handle start datetime filter
            whereConditions.Add(
                new BooleanOperatorGreaterEqual(
                    new Min(
                        new ColumnReference(ExternalDatabaseStructure.Insights.AutomationTracker.Timestamp)),
                    new ConstantDateTime(start.Value)));
        }

        // The end bound also tests Min(Timestamp), not the latest event. A transaction that starts
        // before end but continues past it is still kept whole.
        if (end is not null)
        {
            // Handle end datetime filter
            whereConditions.Add(
                new BooleanOperatorLessEqual(
                    new Min(
                        new ColumnReference(ExternalDatabaseStructure.Insights.AutomationTracker.Timestamp)),
                    new ConstantDateTime(end.Value)));
        }

        // Tenant matching lowercases both the column and the parameter, so the comparison ignores
        // case. The tenant id is bound as a text parameter rather than inlined into the SQL.
        return new SelectClause(
            null,
            new IColumn[]
            {
                new ColumnExpression(
                    new ColumnReference(ExternalDatabaseStructure.Insights.AutomationTracker.TransactionId),
                    new ColumnAlias(TransformedDataSchema.TransactionsWithNameFromTenant.TransactionId.ColumnName)),
                new ColumnExpression(
                    new Min(
                        new ColumnReference(ExternalDatabaseStructure.Insights.AutomationTracker.TransactionName)),
                    new ColumnAlias(TransformedDataSchema.TransactionsWithNameFromTenant.Transaction.ColumnName))
            },
            new From(new TableName(ExternalDatabaseStructure.Insights.AutomationTracker)),
            new Where(new BooleanOperatorEqual(
                new Lower(
                    new ColumnReference(ExternalDatabaseStructure.Insights.AutomationTracker.TenantKey)),
                new ParameterValue(tenantId.ToString().ToLower(), new DataTypeText()))),
            new GroupBy(
                new[]
                {
                    new ColumnReference(ExternalDatabaseStructure.Insights.AutomationTracker.TransactionId)
                },
                new AndNode(whereConditions)),
            null,
            null,
            null);
    }

    /// <summary>
    /// Returns the tracker columns for the chosen transactions, renamed to the processed schema,
    /// with the transaction name taken from the CTE. The tenant and time-window filters act only
    /// through the inner join with that CTE: a row survives only if its derived transaction id
    /// matches a transaction the CTE kept. The Where then keeps rows whose transaction name is one
    /// of transactions, with each name bound as its own text parameter.
    /// </summary>
    public static SelectClause AutomationTrackerProcessed(TenantId tenantId, IEnumerable<string> transactions, DateTime? start, DateTime? end)
    {
        // Registers the tenant query under the TransactionsWithNameFromTenant alias. The join and
        // the Transaction column below refer to it by that name, so this With must travel with the
        // select.
        var args = new With(new[]
        {
            new CommonTableExpression(new TableAlias(TransformedDataSchema.TransactionsWithNameFromTenant),
                TransactionsWithNameFromTenant(tenantId, start, end))
        });

        // The same derived-id expression serves as both the output TransactionId and the join key,
        // so later groupings on TransactionId line up with the ids the CTE produced. JobId takes
        // XUiPathAwaitedJobKey from the Attributes JSON when it is non-null and otherwise falls
        // back to XUiPathSourceKey through Coalesce. QueueItemId and TaskId are read from single
        // keys with no fallback.
        return new SelectClause(
            null,
            new IColumn[]
            {
                new ColumnExpression(
                    GetTransactionIdBasedOnTransactionIdOrOperationId(
                        ExternalDatabaseStructure.Insights.AutomationTracker.TransactionId,
                        ExternalDatabaseStructure.Insights.AutomationTracker.OperationId),
                    new ColumnAlias(TransformedDataSchema.AutomationTrackerProcessed.TransactionId.ColumnName)
                ),
                new ColumnExpression(new ColumnReference(TransformedDataSchema.TransactionsWithNameFromTenant.Transaction)),
                new ColumnExpression(new ColumnReference(ExternalDatabaseStructure.Insights.AutomationTracker.EventType),
                    new ColumnAlias(TransformedDataSchema.AutomationTrackerProcessed.EventType.ColumnName)),
                new ColumnExpression(new ColumnReference(ExternalDatabaseStructure.Insights.AutomationTracker.Timestamp),
                    new ColumnAlias(TransformedDataSchema.AutomationTrackerProcessed.Timestamp.ColumnName)),
                new ColumnExpression(
                    new ColumnReference(ExternalDatabaseStructure.Insights.AutomationTracker.OperationId),
                    new ColumnAlias(TransformedDataSchema.AutomationTrackerProcessed.OperationId.ColumnName)),
                new ColumnExpression(
                    new ColumnReference(ExternalDatabaseStructure.Insights.AutomationTracker.ParentOperation),
                    new ColumnAlias(TransformedDataSchema.AutomationTrackerProcessed.ParentOperationId.ColumnName)),
                new ColumnExpression(
                    new ColumnReference(ExternalDatabaseStructure.Insights.AutomationTracker.OperationName),
                    new ColumnAlias(TransformedDataSchema.AutomationTrackerProcessed.Operation.ColumnName)),
                new ColumnExpression(
                    new ColumnReference(ExternalDatabaseStructure.Insights.AutomationTracker.ObjectType),
                    new ColumnAlias(TransformedDataSchema.AutomationTrackerProcessed.ObjectType.ColumnName)),
                new ColumnExpression(
                    new ColumnReference(ExternalDatabaseStructure.Insights.AutomationTracker.ObjectKey),
                    new ColumnAlias(TransformedDataSchema.AutomationTrackerProcessed.ObjectId.ColumnName)),
                new ColumnExpression(
                    new ColumnReference(ExternalDatabaseStructure.Insights.AutomationTracker.InteractionType),
                    new ColumnAlias(TransformedDataSchema.AutomationTrackerProcessed.ObjectInteraction.ColumnName)),
                new ColumnExpression(new ColumnReference(ExternalDatabaseStructure.Insights.AutomationTracker.Attributes),
                    new ColumnAlias(TransformedDataSchema.AutomationTrackerProcessed.Attributes.ColumnName)),
                new ColumnExpression(
                    new Coalesce(
                        new JsonExtractPathText(new ColumnReference(ExternalDatabaseStructure.Insights.AutomationTracker.Attributes), "XUiPathAwaitedJobKey"),
                        new JsonExtractPathText(new ColumnReference(ExternalDatabaseStructure.Insights.AutomationTracker.Attributes), "XUiPathSourceKey")),
                    new ColumnAlias(TransformedDataSchema.AutomationTrackerProcessed.JobId.ColumnName)),
                new ColumnExpression(
                    new JsonExtractPathText(new ColumnReference(ExternalDatabaseStructure.Insights.AutomationTracker.Attributes), "XUiPathQueueItemUniqueKey"),
                    new ColumnAlias(TransformedDataSchema.AutomationTrackerProcessed.QueueItemId.ColumnName)),
                new ColumnExpression(
                    new JsonExtractPathText(new ColumnReference(ExternalDatabaseStructure.Insights.AutomationTracker.Attributes), "XUiPathTaskKey"),
                    new ColumnAlias(TransformedDataSchema.AutomationTrackerProcessed.TaskId.ColumnName))
            },
            new From(
                new TableSourceJoin(new TableName(ExternalDatabaseStructure.Insights.AutomationTracker),
                    new TableAlias(TransformedDataSchema.TransactionsWithNameFromTenant), JoinType.Inner,
                    // Use the operationId for the join condition if the transactionId is null
                    new BooleanOperatorEqual(
                        GetTransactionIdBasedOnTransactionIdOrOperationId(
                            ExternalDatabaseStructure.Insights.AutomationTracker.TransactionId,
                            ExternalDatabaseStructure.Insights.AutomationTracker.OperationId),
                        new ColumnReference(TransformedDataSchema.TransactionsWithNameFromTenant.TransactionId)))),
            new Where(
                new InOperator(new ColumnReference(TransformedDataSchema.TransactionsWithNameFromTenant.Transaction),
                    new ExpressionList(transactions.Select(x =>
                        new ParameterValue(x, new DataTypeText()))
                        .ToList()))
            ),
            null,
            args,
            null,
            null);
    }

    /// <summary>
    /// Collapses the processed rows to one row per TransactionId, keeping the smallest Transaction
    /// value as the name. It selects from the AutomationTrackerProcessed alias instead of calling
    /// AutomationTrackerProcessed. The surrounding query must therefore define that alias, or the
    /// reference will not resolve.
    /// </summary>
    public static SelectClause Transactions() =>
        new SelectClause(
            null,
            new IColumn[]
            {
                new ColumnExpression(new ColumnReference(TransformedDataSchema.AutomationTrackerProcessed.TransactionId)),
                new ColumnExpression(new Min(new ColumnReference(TransformedDataSchema.AutomationTrackerProcessed.Transaction)),
                    new ColumnAlias(TransformedDataSchema.Transactions.Transaction.ColumnName))
            },
            new From(new TableAlias(TransformedDataSchema.AutomationTrackerProcessed)),
            null,
            new GroupBy(new ColumnReference(TransformedDataSchema.AutomationTrackerProcessed.TransactionId)),
            null,
            null,
            null);

    /// <summary>
    /// Keeps only processed rows whose EventType equals the exact text "startOperation" and exposes
    /// Timestamp as EventStart. It also carries the ids that link an operation to its parent,
    /// transaction, job, queue item and task. Unlike the tenant test, no Lower is applied to this
    /// comparison. Like Transactions, it depends on the AutomationTrackerProcessed alias being
    /// defined by the enclosing query.
    /// </summary>
    public static SelectClause StartEvents() =>
        new SelectClause(
            null,
            new IColumn[]
            {
                new ColumnExpression(new ColumnReference(TransformedDataSchema.AutomationTrackerProcessed.OperationId)),
                new ColumnExpression(new ColumnReference(TransformedDataSchema.AutomationTrackerProcessed.ParentOperationId)),
                new ColumnExpression(new ColumnReference(TransformedDataSchema.AutomationTrackerProcessed.TransactionId)),
                new ColumnExpression(new ColumnReference(TransformedDataSchema.AutomationTrackerProcessed.Operation)),
                new ColumnExpression(new ColumnReference(TransformedDataSchema.AutomationTrackerProcessed.Timestamp), new ColumnAlias(TransformedDataSchema.StartEvents.EventStart.ColumnName)),
                new ColumnExpression(new ColumnReference(TransformedDataSchema.AutomationTrackerProcessed.JobId)),
                new ColumnExpression(new ColumnReference(TransformedDataSchema.AutomationTrackerProcessed.QueueItemId)),
                new ColumnExpression(new ColumnReference(TransformedDataSchema.AutomationTrackerProcessed.TaskId))
            },
            new From(new TableAlias(TransformedDataSchema.AutomationTrackerProcessed)),
            new Where(new BooleanOperatorEqual(new ColumnReference(TransformedDataSchema.AutomationTrackerProcessed.EventType),
                new ConstantText("startOperation"))),
            null,
            null,
            null,
            null);
}
