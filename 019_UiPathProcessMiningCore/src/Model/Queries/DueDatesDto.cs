/*
 * Groups optional field identifiers for due-date data into one positional record with value
 * equality; any may be null.
 */
using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Model.Queries;

public record DueDatesDto(
    FieldId? DueDateId, 
    FieldId? Name, 
    FieldId? Type, 
    FieldId? Cost,
    FieldId? ExpectedDate,
    FieldId? ActualDate,
    FieldId? IsOnTime,
    FieldId? Difference
);
