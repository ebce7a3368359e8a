/*
 * Groups the field identifiers for a cases query; only DisplayCaseId and CaseId must be given,
 * while the table id and other fields may be null.
 */
using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Model.Queries;

/// <summary>
/// Record equality compares all thirteen parameters, so two instances are equal only if every field
/// id matches.
/// </summary>
public record CasesDto(
    string? TableId,
    FieldId DisplayCaseId,
    FieldId? IdCompleted,
    FieldId? PtsTraceStatus,
    FieldId? PtsPackageVersion,
    FieldId? CaseStart,
    FieldId? CaseEnd,
    FieldId? CaseThroughputTime,
    FieldId? CaseCycleTime,
    FieldId? CaseWaitingTime,
    FieldId? VariationId,
    FieldId? CaseConforming,
    FieldId CaseId
);
