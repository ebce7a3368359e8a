/*
 * Names the tables that the automation data queries build and read back, each as one shared
 * instance of a record whose ExternalTable base carries the table's name and whose properties give
 * its columns. A query takes a table from the static class and a column from that table, and every
 * column shown here is built with its own table instance, so the column stays tied to the table it
 * came from.
 */
using System.Diagnostics.CodeAnalysis;
using UiPath.ProcessMining.Core.ExternalDatabaseStructure;

namespace UiPath.ProcessMining.Core.Services.Query.Services.Automation;

/// <summary>
/// The tables the automation data queries build (as CTEs or transformed tables) and read back.
/// </summary>
[ExcludeFromCodeCoverage]
public static class TransformedDataSchema
{
    /// <summary>
    /// Each instance is created once, when the class is first used, and is then shared by every
    /// query; records compare by value, so two instances of the same table type with the same name
    /// are equal anyway.
    /// </summary>
    public static ActionCenterTasks ActionCenterTasks { get; } = new();
    public static AutomationEvents AutomationEvents { get; } = new();
    public static AutomationTrackerProcessed AutomationTrackerProcessed { get; } = new();
    public static StartEvents StartEvents { get; } = new();
    public static EndEvents EndEvents { get; } = new();
    public static JobEventsDeduplicated JobEventsDeduplicated { get; } = new();
    public static JobEventsWithOrder JobEventsWithOrder { get; } = new();
    public static JobsDeduplicated JobsDeduplicated { get; } = new();
    public static JobsFromEvents JobsFromEvents { get; } = new();
    public static ObjectInteractions ObjectInteractions { get; } = new();
    public static ProcessRunsWithRowNumber ProcessRunsWithRowNumber { get; } = new();
    public static QueueItemDueDates QueueItemDueDates { get; } = new();
    public static QueueItems QueueItems { get; } = new();
    public static TaskActivitiesDeduplicated TaskActivitiesDeduplicated { get; } = new();
    public static TaskDueDates TaskDueDates { get; } = new();
    public static TaskSlaConfigsDeduplicated TaskSlaConfigsDeduplicated { get; } = new();
    public static TasksDeduplicated TasksDeduplicated { get; } = new();
    public static TasksFromActivities TasksFromActivities { get; } = new();
    public static Transactions Transactions { get; } = new();
    public static TransactionsWithNameFromTenant TransactionsWithNameFromTenant { get; } = new();
}

/// <summary>
/// Holds the same two columns as Transactions under another table name, so code can read either
/// table with the same column names.
/// </summary>
[ExcludeFromCodeCoverage]
public record TransactionsWithNameFromTenant() : ExternalTable("Transactions_with_name_from_tenant")
{
    /// <summary>
    /// Expression-bodied, so each get builds a new column bound to this instance, and the column is
    /// qualified by whichever instance is asked.
    /// </summary>
    public DerivedColumn TransactionId => new(this, "Transaction_ID");
    public DerivedColumn Transaction => new(this, "Transaction");
}

[ExcludeFromCodeCoverage]
public record Transactions() : ExternalTable("Transactions")
{
    public DerivedColumn TransactionId => new(this, "Transaction_ID");
    public DerivedColumn Transaction => new(this, "Transaction");
}

/// <summary>
/// Carries the ids that link an event to its transaction, its parent operation, and the job, queue
/// item or task it touched, along with the event's type, time, object and attributes.
/// </summary>
[ExcludeFromCodeCoverage]
public record AutomationTrackerProcessed() : ExternalTable("Automation_tracker_processed")
{
    public DerivedColumn TransactionId => new(this, "Transaction_ID");
    public DerivedColumn Transaction => new(this, "Transaction");
    public DerivedColumn EventType => new(this, "Event_type");
    public DerivedColumn Timestamp => new(this, "Timestamp");
    public DerivedColumn OperationId => new(this, "Operation_ID");
    public DerivedColumn ParentOperationId => new(this, "Parent_operation_ID");
    public DerivedColumn Operation => new(this, "Operation");
    public DerivedColumn ObjectType => new(this, "Object_type");
    public DerivedColumn ObjectId => new(this, "Object_ID");
    public DerivedColumn ObjectInteraction => new(this, "Object_interaction");
    public DerivedColumn Attributes => new(this, "Attributes");
    public DerivedColumn JobId => new(this, "Job_ID");
    public DerivedColumn QueueItemId => new(this, "Queue_item_ID");
    public DerivedColumn TaskId => new(this, "Task_ID");
}

/// <summary>
/// Keeps the operation tree and the job, queue item, task and transaction links, with Event_start
/// in place of Timestamp; the event type, object and attribute columns are not carried over.
/// </summary>
[ExcludeFromCodeCoverage]
public record StartEvents() : ExternalTable("Start_events")
{
    public DerivedColumn OperationId => new(this, "Operation_ID");
    public DerivedColumn ParentOperationId => new(this, "Parent_operation_ID");
    public DerivedColumn Operation => new(this, "Operation");
    public DerivedColumn EventStart => new(this, "Event_start");
    public DerivedColumn TransactionId => new(this, "Transaction_ID");
    public DerivedColumn JobId => new(this, "Job_ID");
    public DerivedColumn QueueItemId => new(this, "Queue_item_ID");
    public DerivedColumn TaskId => new(this, "Task_ID");
}
