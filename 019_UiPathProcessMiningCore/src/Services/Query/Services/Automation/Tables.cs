/*
 * Names two external tables and their columns: each record passes its table name to the
 * ExternalTable base constructor and exposes every column as a DerivedColumn built from the record
 * instance and a column name.
 */
using UiPath.ProcessMining.Core.ExternalDatabaseStructure;

namespace UiPath.ProcessMining.Core.Services.Query.Services.Automation;

/// <summary>
/// Fifteen column properties follow, covering trace, event, object and automation fields.
/// </summary>
public record AutomationEvents : ExternalTable
{
    public AutomationEvents() : base("Automation_events")
    {
    }

    /// <summary>
    /// Expression-bodied, so each read constructs a new DerivedColumn instead of returning a cached
    /// one.
    /// </summary>
    public DerivedColumn TraceId => new(this, "Trace_ID");
    public DerivedColumn Process => new(this, "Process");
    public DerivedColumn EventId => new(this, "Event_ID");
    public DerivedColumn ParentEventId => new(this, "Parent_event_ID");
    public DerivedColumn Task => new(this, "Task");
    public DerivedColumn EventStart => new(this, "Event_start");
    public DerivedColumn EventEnd => new(this, "Event_end");
    public DerivedColumn ObjectId => new(this, "Object_ID");
    public DerivedColumn ObjectType => new(this, "Object_type");
    public DerivedColumn ObjectInteraction => new(this, "Object_interaction");
    public DerivedColumn ObjectProperties => new(this, "Object_properties");
    public DerivedColumn AutomationType => new(this, "Automation_type");
    public DerivedColumn AutomationVersion => new(this, "Automation_version");
    public DerivedColumn ActionCenterTaskId => new(this, "Action_center_task_ID");
    public DerivedColumn QueueItemId => new(this, "Queue_item_ID");
}

public record ProcessRunsWithRowNumber : ExternalTable
{
    public ProcessRunsWithRowNumber() : base("Process_runs_with_rownumber")
    {
    }

    /// <summary>
    /// Same "Trace_ID" column name as AutomationEvents.TraceId, but bound to this table instance.
    /// </summary>
    public DerivedColumn TraceId => new(this, "Trace_ID");
    public DerivedColumn TraceStatus => new(this, "Trace_status");
    public DerivedColumn RowNumber => new(this, "Row_Number");
    public DerivedColumn TracePackageVersion => new(this, "Trace_package_version");
}
