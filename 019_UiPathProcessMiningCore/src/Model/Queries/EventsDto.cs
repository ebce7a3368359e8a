/*
 * Groups an events table's identifier with the field identifiers of its event columns, such as
 * activity, event end and throughput time.
 */
using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Model.Queries;

/// <summary>
/// As a positional record, it compares equal by the values of all its members. Members typed
/// FieldId? may be null, so callers must check them before use.
/// </summary>
public record EventsDto(
    string TableId,
    FieldId NodeId,
    FieldId NodeType,
    FieldId CaseSequenceIndex,
    FieldId EventId,
    FieldId? CaseId,
    FieldId Activity,
    FieldId? EventStart,
    FieldId EventEnd,
    FieldId? ProcessingTime,
    FieldId? User,
    FieldId? EventCost,
    FieldId? CycleTime,
    FieldId? Automated,
    FieldId? EventState,
    FieldId? Order,
    FieldId ThroughputTime,
    FieldId? ParentNodeId,
    FieldId? PtsJobId,
    FieldId? ActionCenterTaskId,
    FieldId? IsMicro,
    FieldId? EventConformance,
    FieldId? ModelOnly
);
