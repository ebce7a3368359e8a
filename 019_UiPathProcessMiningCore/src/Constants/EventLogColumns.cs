/*
 * These are column ids of the user's own event log tables, unlike ColumnKnownNames, which names
 * the miner's output columns. They are static readonly because a ColumnId cannot be a const.
 */
using UiPath.ProcessMining.Core.Apps.DataModel;

namespace UiPath.ProcessMining.Core.Constants;

/// <summary>
/// Column names of the standard event log columns, as the event log tables of the data model
/// name them.
/// </summary>
public static class EventLogColumns
{
    public static readonly ColumnId Activity = new("Activity");
    public static readonly ColumnId Order = new("Event_order");
    public static readonly ColumnId Start = new("Event_start");
    public static readonly ColumnId End = new("Event_end");
    public static readonly ColumnId User = new("Team_member");
    public static readonly ColumnId PtsJobId = new("Pts_job_ID");
    public static readonly ColumnId ActionCenterTaskId = new("Action_center_task_ID");
    public static readonly ColumnId EventCost = new("Event_cost");
    public static readonly ColumnId Automated = new("Automated");
    public static readonly ColumnId ProcessingTime = new("Event_processing_time");
    /// <summary>
    /// ForProcess looks up this column and Event_cycle_time on the event log table as the user
    /// fallbacks behind the mined THROUGHPUT_TIME and CYCLE_TIME.
    /// </summary>
    public static readonly ColumnId ThroughputTime = new("Event_throughput_time");
    public static readonly ColumnId CycleTime = new("Event_cycle_time");
    public static readonly ColumnId ParentEventId = new("Parent_event_ID");
    public static readonly ColumnId EventId = new("Event_ID");
    public static readonly ColumnId CalculatedEventId = new("Calculated_event_ID");
}
