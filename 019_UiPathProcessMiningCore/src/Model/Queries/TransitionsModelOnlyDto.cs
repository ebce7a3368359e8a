/*
 * Holds field ids for a transition, its case, and its source and target nodes and events; each may
 * be null.
 */
using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Model.Queries;

public record TransitionsModelOnlyDto(FieldId? TransitionId, FieldId? CaseId, FieldId? FromNodeId, FieldId? ToNodeId, FieldId? FromEventId, FieldId? ToEventId);
