/*
 * Maps a table, given by its string id, to field references for transition data: six FieldId
 * parameters are required, and thirteen nullable ones may be left unset.
 */
using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Model.Queries;

/// <summary>
/// As a positional record, two instances are equal only when all twenty parameters match.
/// </summary>
public record TransitionsDto(
    string TableId,
    FieldId TransitionId,
    FieldId CaseId,
    FieldId FromNodeId,
    FieldId ToNodeId,
    FieldId FromEventId,
    FieldId ToEventId,
    FieldId? ThroughputTime,
    FieldId? FromStartTime,
    FieldId? ToEndTime,
    FieldId? FromCaseSequenceIndex,
    FieldId? ToCaseSequenceIndex,
    FieldId? NextTransitionStartTime,
    FieldId? FromLeftIndex,
    FieldId? WaitingTime,
    FieldId? ModelOnly,
    FieldId? EdgeId,
    FieldId? TransitionConformance,
    FieldId? TransitionFromCaseSequenceIndex,
    FieldId? TransitionToCaseSequenceIndex);
