/*
 * Names the Queue_item_due_dates external table and its columns for query building. It has the
 * same due-date fields as Automation_due_dates, minus the task id and the overdue action.
 */
using UiPath.ProcessMining.Core.ExternalDatabaseStructure;

namespace UiPath.ProcessMining.Core.Services.Query.Services.Automation;

public record QueueItemDueDates : ExternalTable
{
    public QueueItemDueDates() : base("Queue_item_due_dates") { }

    /// <summary>
    /// Each read returns a new DerivedColumn tied to this table instance.
    /// </summary>
    public DerivedColumn QueueItemId => new DerivedColumn(this, "Queue_item_ID");
    public DerivedColumn DueDate => new DerivedColumn(this, "Due_date");
    public DerivedColumn ExpectedTimestamp => new DerivedColumn(this, "Expected_timestamp");
    public DerivedColumn ActualTimestamp => new DerivedColumn(this, "Actual_timestamp");
    public DerivedColumn DueDateStatus => new DerivedColumn(this, "Due_date_status");
    public DerivedColumn OnTime => new DerivedColumn(this, "On_time");
    public DerivedColumn TimeDifference => new DerivedColumn(this, "Time_difference");

}
