/*
 * Pairs the field naming a high-level event with its case field; either may be null.
 */
namespace UiPath.ProcessMining.Core.Model.Queries;

using Apps;

public record HighLevelEventCasesDto(
    FieldId? HighLevelEventId,
    FieldId? CaseId);
