/*
 * Maps the external table "Tasks_from_activities" and exposes its "Task_ID" and "Number_of_users"
 * columns as DerivedColumn objects bound to this record.
 */
using UiPath.ProcessMining.Core.ExternalDatabaseStructure;

namespace UiPath.ProcessMining.Core.Services.Query.Services.Automation;

public record TasksFromActivities : ExternalTable
{
    public TasksFromActivities()
    : base("Tasks_from_activities")
    {
    }

    public DerivedColumn TaskId => new(this, "Task_ID");

    public DerivedColumn NumberOfUsers => new(this, "Number_of_users");
}
