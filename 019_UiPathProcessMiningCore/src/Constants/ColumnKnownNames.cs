/*
 * The event log builder passes these names as ColumnId lookups into the mined events and mined
 * nodes tables. The second-format case builder looks up the CASE_ columns, CASE_CONFORMING and
 * VARIATION_ID in the mined cases table. Each name identifies a column by its exact text.
 */
namespace UiPath.ProcessMining.Core.Constants;

/// <summary>
/// Names of the columns of the tables the process miner writes.
/// </summary>
public static class ColumnKnownNames
{
    /// <summary>
    /// Looked up in the mined nodes table, not the mined events table, as is PARENT_NODE_ID.
    /// </summary>
    public const string Activity = "ACTIVITY";
    public const string CaseConforming = "CASE_CONFORMING";
    public const string CaseCycleTime = "CASE_CYCLE_TIME";
    public const string CaseEnd = "CASE_END";
    public const string CaseId = "CASE_ID";
    public const string CaseSequenceIndex = "CASE_SEQUENCE_INDEX";
    public const string CaseStart = "CASE_START";
    public const string CaseThroughputTime = "CASE_THROUGHPUT_TIME";
    public const string CaseWaitingTime = "CASE_WAITING_TIME";
    public const string CycleTime = "CYCLE_TIME";
    public const string EdgeId = "EDGE_ID";
    public const string EventConformance = "EVENT_CONFORMANCE";
    public const string EventEnd = "EVENT_END";
    public const string EventId = "EVENT_ID";
    public const string EventStart = "EVENT_START";
    public const string FromMinedEventId = "FROM_MINED_EVENT_ID";
    public const string FromNodeId = "FROM_NODE_ID";
    /// <summary>
    /// These fill the LeftIndex and RightIndex of the event log definition and are always required
    /// unless internal fields are optional.
    /// </summary>
    public const string IndirectlyFollowsLeftIndex = "INDIRECTLY_FOLLOWS_LEFT_INDEX";
    public const string IndirectlyFollowsRightIndex = "INDIRECTLY_FOLLOWS_RIGHT_INDEX";
    public const string IsMicro = "IS_MICRO";
    public const string MinedEventId = "MINED_EVENT_ID";
    public const string ModelOnly = "MODEL_ONLY";
    public const string NodeId = "NODE_ID";
    public const string NodeType = "NODE_TYPE";
    public const string ParentNodeId = "PARENT_NODE_ID";
    public const string ThroughputTime = "THROUGHPUT_TIME";
    public const string ToMinedEventId = "TO_MINED_EVENT_ID";
    public const string ToNodeId = "TO_NODE_ID";
    public const string TransitionConformance = "TRANSITION_CONFORMANCE";
    public const string TransitionId = "TRANSITION_ID";
    /// <summary>
    /// Read from mined cases for second-format case definitions, and for events only in the second
    /// format, where it is optional.
    /// </summary>
    public const string VariationId = "VARIATION_ID";
    public const string WaitingTime = "WAITING_TIME";
}
