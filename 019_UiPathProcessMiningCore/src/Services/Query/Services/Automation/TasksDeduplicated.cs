/*
 * Maps the external table "Tasks_deduplicated" to a record whose getters build a new DerivedColumn
 * from this instance and a literal column name on each access.
 */
using UiPath.ProcessMining.Core.ExternalDatabaseStructure;

namespace UiPath.ProcessMining.Core.Services.Query.Services.Automation;

public record TasksDeduplicated : ExternalTable
{
    public TasksDeduplicated()
    : base("Tasks_deduplicated")
    {
    }

    /// <summary>
    /// The same "Task_ID" literal appears in TaskActivitiesDeduplicated and TasksFromActivities.
    /// The other columns here repeat those of ActionCenterTasks, apart from its key and
    /// NumberOfUsers.
    /// </summary>
    public DerivedColumn TaskId => new(this, "Task_ID");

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
}
