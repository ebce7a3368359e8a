using UiPath.ProcessMining.Core.Constants;

namespace UiPath.ProcessMining.Core.Model.DataPipeline;

/// <summary>
/// The tables and columns the process miner reads: the event log and cases views that the
/// materialization writes, and the setting keys that name them for a run.
/// </summary>
public static class PmtParameters
{
    public static class EventLog
    {
        public static readonly PmtParameter Table = new("Parameters:EventLog:Table", "EVENT_LOG");
        public static readonly PmtParameter CaseId = new("Parameters:EventLog:CaseId", CaseColumns.CaseId);
        public static readonly PmtParameter EventId = new("Parameters:EventLog:EventId", "Event_ID");
        public static readonly PmtParameter Activity = new("Parameters:EventLog:Activity", "Activity");
        public static readonly PmtParameter Order = new("Parameters:EventLog:Order", "Event_order");
        public static readonly PmtParameter Start = new("Parameters:EventLog:Start", "Event_start");
        public static readonly PmtParameter End = new("Parameters:EventLog:End", "Event_end");
        public static readonly PmtParameter Resource = new("Parameters:EventLog:Resource", "Resource");
        public static readonly PmtParameter ParentEventId = new("Parameters:EventLog:ParentEventId", "Parent_event_ID");
    }

    public static class Cases
    {
        public static readonly PmtParameter Table = new("Parameters:Cases:Table", "CASES");
        public static readonly PmtParameter CaseId = new("Parameters:Cases:CaseId", CaseColumns.CaseId);
        public static readonly PmtParameter CaseIsCompleted = new("Parameters:Cases:CaseIsCompleted", CaseColumns.CaseIsCompleted);
    }
}

/// <summary>Tables the process miner writes for the query engine's own use.</summary>
public static class InternalColumns
{
    public static class IndirectlyFollowsRelations
    {
        public const string TableName = "INDIRECTLY_FOLLOWS_RELATIONS";
    }
}
