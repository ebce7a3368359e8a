/*
 * Names the Task_due_dates external table for query building. It is keyed by Task_ID and has the
 * due-date columns but no on-time or time-difference columns.
 */
using UiPath.ProcessMining.Core.ExternalDatabaseStructure;

namespace UiPath.ProcessMining.Core.Services.Query.Services.Automation;

public record TaskDueDates : ExternalTable
{
    public TaskDueDates() : base("Task_due_dates") { }

    /// <summary>
    /// Like the other tables here, every access builds a new DerivedColumn for this table.
    /// </summary>
    public DerivedColumn TaskId => new DerivedColumn(this, "Task_ID");
    public DerivedColumn DueDate => new DerivedColumn(this, "Due_date");
    public DerivedColumn ExpectedTimestamp => new DerivedColumn(this, "Expected_timestamp");
    public DerivedColumn ActualTimestamp => new DerivedColumn(this, "Actual_timestamp");
    public DerivedColumn DueDateStatus => new DerivedColumn(this, "Due_date_status");
    public DerivedColumn ActionOnOverdue => new DerivedColumn(this, "Action_on_overdue");
}
