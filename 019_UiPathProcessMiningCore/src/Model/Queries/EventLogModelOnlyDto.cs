/*
 * Bundles nullable field identifiers for event-log model data into one positional record compared
 * by value.
 */
using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Model.Queries;

public record EventLogModelOnlyDto(
    FieldId? CaseId, 
    FieldId? NodeId, 
    FieldId? ParentNodeId, 
    FieldId? EventId, 
    FieldId? Activity,
    FieldId? NodeType
);
