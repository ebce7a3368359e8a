/*
 * Loads the optional definition of the high-level events table. GetOptional returns null when the
 * PMT-prefixed HIGH_LEVEL_EVENTS table cannot be resolved. If the table exists, its primary key
 * becomes the event id, and the other seven columns are looked up by name, each possibly null.
 * ToDto then flattens the found fields to their ids for transfer.
 */
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Model.Queries;

namespace UiPath.ProcessMining.Core.Apps;

public record HighLevelEventsDefinition(
    IField? HighLevelEventId,
    IField? Type,
    IField? TimeStart,
    IField? TimeEnd,
    IField? AverageAnomalyRate,
    IField? NumberOfAnomalies,
    IField? NumberOfCases,
    IField? HighLevelEvent
)
{
    public static HighLevelEventsDefinition? GetOptional(IAppObjectResolver resolver)
    {
        var highLevelEventsTable = GetHighLevelEventCasesTable(resolver);
        // With no table there is no definition at all, so callers see null rather than a record of
        // null fields.
        if (highLevelEventsTable is null)
            return null;
        return new HighLevelEventsDefinition(
            highLevelEventsTable.PrimaryKey
                ?? throw new BadProcessAppModelException(
                    ErrorMessageKeys.MissingPrimaryKey,
                    ("table", highLevelEventsTable.Id)
                ),
            resolver.TryGetInternalPmtField(null, "HIGH_LEVEL_EVENTS", new ColumnId("TYPE")),
            resolver.TryGetInternalPmtField(null, "HIGH_LEVEL_EVENTS", new ColumnId("TIME_START")),
            resolver.TryGetInternalPmtField(null, "HIGH_LEVEL_EVENTS", new ColumnId("TIME_END")),
            resolver.TryGetInternalPmtField(
                null,
                "HIGH_LEVEL_EVENTS",
                new ColumnId("AVERAGE_ANOMALY_RATE")
            ),
            resolver.TryGetInternalPmtField(
                null,
                "HIGH_LEVEL_EVENTS",
                new ColumnId("NUMBER_OF_ANOMALIES")
            ),
            resolver.TryGetInternalPmtField(
                null,
                "HIGH_LEVEL_EVENTS",
                new ColumnId("NUMBER_OF_CASES")
            ),
            resolver.TryGetInternalPmtField(
                null,
                "HIGH_LEVEL_EVENTS",
                new ColumnId("HIGH_LEVEL_EVENT")
            )
        );
    }

    public HighLevelEventsDto ToDto()
    {
        // The order of ids matches the record's field order, and missing fields pass through as
        // null ids.
        return new HighLevelEventsDto(
            HighLevelEventId?.Id,
            Type?.Id,
            TimeStart?.Id,
            TimeEnd?.Id,
            AverageAnomalyRate?.Id,
            NumberOfAnomalies?.Id,
            NumberOfCases?.Id,
            HighLevelEvent?.Id
        );
    }

    private static Table? GetHighLevelEventCasesTable(IAppObjectResolver resolver)
    {
        // Returns the resolved table only when TryGetTable succeeds; on failure the out value is
        // ignored and null is returned.
        if (
            resolver.TryGetTable(
                QueryConstants.PmtPrefixed("HIGH_LEVEL_EVENTS"),
                out var table
            )
        )
            return table;

        return null;
    }
}
