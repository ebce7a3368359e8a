/*
 * Maps the external table "Task_activities_deduplicated" and exposes only its "Task_ID" and
 * "User_ID" columns as DerivedColumn objects bound to this record.
 */
using UiPath.ProcessMining.Core.ExternalDatabaseStructure;

namespace UiPath.ProcessMining.Core.Services.Query.Services.Automation;

public record TaskActivitiesDeduplicated : ExternalTable
{
    public TaskActivitiesDeduplicated()
    : base("Task_activities_deduplicated")
    {
    }

    public DerivedColumn TaskId => new(this, "Task_ID");

    public DerivedColumn UserId => new(this, "User_ID");
}
