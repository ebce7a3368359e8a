/*
 * Names the fields for a high-level event's id, type, start and end times, anomaly figures and
 * case count; any may be null.
 */
namespace UiPath.ProcessMining.Core.Model.Queries;

using Apps;

public record HighLevelEventsDto(
    FieldId? HighLevelEventId,
    FieldId? Type,
    FieldId? TimeStart,
    FieldId? TimeEnd,
    FieldId? AverageAnomalyRate,
    FieldId? NumberOfAnomalies,
    FieldId? NumberOfCases,
    FieldId? HighLevelEvent
);
