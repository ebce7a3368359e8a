/*
 * Declares named tables for common table expressions and the columns read from them. Each column
 * property builds a new column object bound to its table on every access. Some column names are
 * taken from Insights column definitions, while others are fixed strings.
 */
using System.Diagnostics.CodeAnalysis;
using UiPath.ProcessMining.Core.ExternalDatabaseStructure;

namespace UiPath.ProcessMining.Core.ExternalDatabaseStructure;

#region DatasetCte Cte Declarations

[ExcludeFromCodeCoverage]
public record SelectedJobsWithQueueItemsForIngestionCte() : ExternalTable("selected_jobs_qi")
{
    public ExternalColumn QueueItemId => new ExternalColumn(this, Insights.QueueItemEvents.QueueItemId.ColumnName);
}

[ExcludeFromCodeCoverage]
public record PopulatedTransactionsCte() : ExternalTable("populated_transactions")
{
	public DerivedColumn TransactionNamePopulated => new(this, "TRANSACTIONNAME_populated");
    public ExternalColumn TransactionId => new(this, Insights.AutomationTracker.TransactionId.ColumnName);
}

[ExcludeFromCodeCoverage]
public record SelectedTransactionsForIngestionCte() : ExternalTable("SELECTED_TRANSACTIONS")
{
    /// <summary>
    /// These three keys use fixed uppercase names rather than shared column definitions.
    /// </summary>
    public DerivedColumn JobKey => new DerivedColumn(this, "JOBKEY");
    public DerivedColumn QueueItemKey => new DerivedColumn(this, "QUEUEITEMKEY");
    public DerivedColumn TaskKey => new DerivedColumn(this, "TASKKEY");
}

#endregion DatasetCte Cte Declarations
