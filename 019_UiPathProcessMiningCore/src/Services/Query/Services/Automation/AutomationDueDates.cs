/*
 * Names the Automation_due_dates external table and its columns so that queries can refer to them
 * by property instead of by string. It carries ids for both queue items and action center tasks
 * alongside the due-date fields.
 */
using UiPath.ProcessMining.Core.ExternalDatabaseStructure;

namespace UiPath.ProcessMining.Core.Services.Query.Services.Automation;

public record AutomationDueDates : ExternalTable
{
    /// <summary>
    /// The string passed to the base is the table name that query generation uses.
    /// </summary>
    public AutomationDueDates() : base("Automation_due_dates") { }

    /// <summary>
    /// Each property read creates a new DerivedColumn for this table, so column names are only ever
    /// written in this file.
    /// </summary>
    public DerivedColumn QueueItemId => new DerivedColumn(this, "Queue_item_ID");
    public DerivedColumn ActionCenterTaskId => new DerivedColumn(this, "Action_center_task_ID");
    public DerivedColumn DueDate => new DerivedColumn(this, "Due_date");
    public DerivedColumn ExpectedTimestamp => new DerivedColumn(this, "Expected_timestamp");
    public DerivedColumn ActualTimestamp => new DerivedColumn(this, "Actual_timestamp");
    public DerivedColumn DueDateStatus => new DerivedColumn(this, "Due_date_status");
    public DerivedColumn ActionOnOverdue => new DerivedColumn(this, "Action_on_overdue");
    public DerivedColumn OnTime => new DerivedColumn(this, "On_time");
    public DerivedColumn TimeDifference => new DerivedColumn(this, "Time_difference");

}
