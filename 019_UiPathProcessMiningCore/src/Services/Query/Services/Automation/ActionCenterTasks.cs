/*
 * Maps the external table "Action_center_tasks" to a record whose getters each return a
 * DerivedColumn tied to this instance and a fixed column name.
 */
using UiPath.ProcessMining.Core.ExternalDatabaseStructure;

namespace UiPath.ProcessMining.Core.Services.Query.Services.Automation;

public record ActionCenterTasks : ExternalTable
{
    /// <summary>
    /// Only the table name goes to the base constructor, and each column getter pairs this instance
    /// with its own string.
    /// </summary>
    public ActionCenterTasks()
    : base("Action_center_tasks")
    {
    }

    public DerivedColumn ActionCenterTaskId => new(this, "Action_center_task_ID");

    public DerivedColumn Title => new(this, "Title");

    public DerivedColumn Catalog => new(this, "Catalog");

    public DerivedColumn Assignee => new(this, "Assignee");

    public DerivedColumn Action => new(this, "Action");

    public DerivedColumn CreationTimestamp => new(this, "Creation_timestamp");

    public DerivedColumn LastAssignedTimestamp => new(this, "Last_assigned_timestamp");

    public DerivedColumn CompletionTimestamp => new(this, "Completion_timestamp");

    public DerivedColumn IsCompleted => new(this, "Is_completed");

    public DerivedColumn Priority => new(this, "Priority");

    public DerivedColumn Status => new(this, "Status");

    public DerivedColumn Type => new(this, "Type");

    public DerivedColumn AssigningTime => new(this, "Assigning_time");

    public DerivedColumn CompletionTime => new(this, "Completion_time");

    /// <summary>
    /// This column is not in TasksDeduplicated. The other columns there match these, except that
    /// its key is "Task_ID".
    /// </summary>
    public DerivedColumn NumberOfUsers => new(this, "Number_of_users");
}
