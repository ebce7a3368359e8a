/*
 * Names the Task_sla_configs_deduplicated external table and its columns for query building. It
 * covers the start and end criteria, the timer, the action data, the status and type, and three
 * timestamps per task.
 */
using System;
using UiPath.ProcessMining.Core.ExternalDatabaseStructure;

namespace UiPath.ProcessMining.Core.Services.Query.Services.Automation;

public record TaskSlaConfigsDeduplicated : ExternalTable
{
    /// <summary>
    /// The table name given to the base is what generated SQL will refer to.
    /// </summary>
    public TaskSlaConfigsDeduplicated() : base("Task_sla_configs_deduplicated") { }

    /// <summary>
    /// Each property returns a new DerivedColumn on this table, so the exact column spellings live
    /// only here.
    /// </summary>
    public DerivedColumn TaskId => new DerivedColumn(this, "Task_ID");
    public DerivedColumn StartCriteria => new DerivedColumn(this, "Start_criteria");
    public DerivedColumn EndCriteria => new DerivedColumn(this, "End_criteria");
    public DerivedColumn Timer => new DerivedColumn(this, "Timer");
    public DerivedColumn ActionData => new DerivedColumn(this, "Action_data");
    public DerivedColumn Status => new DerivedColumn(this, "Status");
    public DerivedColumn Type => new DerivedColumn(this, "Type");
    public DerivedColumn CreationTimestamp => new DerivedColumn(this, "Creation_timestamp");
    public DerivedColumn LastAssignedTimestamp => new DerivedColumn(this, "Last_assigned_timestamp");
    public DerivedColumn CompletionTimestamp => new DerivedColumn(this, "Completion_timestamp");
}
