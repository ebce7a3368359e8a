/*
 * Loads the optional link between high-level events and cases. GetOptional returns null when the
 * PMT-prefixed HIGH_LEVEL_EVENT_CASES table is absent. Otherwise it asks the resolver for that
 * table's HIGH_LEVEL_EVENT_ID and CASE_ID fields, and ToDto reduces them to their ids.
 */
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Model.Queries;

namespace UiPath.ProcessMining.Core.Apps;

public record HighLevelEventCasesDefinition(
    IField? HighLevelEventId,
    IField? CaseId
)
{
    public static HighLevelEventCasesDefinition? GetOptional(IAppObjectResolver resolver)
    {
        var highLevelEventsTable = GetHighLevelEventCasesTable(resolver);
        // The table object is only used as a presence check, so a missing table gives no
        // definition rather than one with null fields.
        if (highLevelEventsTable is null)
            return null;
        return new HighLevelEventCasesDefinition(
            resolver.TryGetInternalPmtField(null, "HIGH_LEVEL_EVENT_CASES", new ColumnId("HIGH_LEVEL_EVENT_ID")),
            resolver.TryGetInternalPmtField(null, "HIGH_LEVEL_EVENT_CASES", new ColumnId("CASE_ID"))
        );
    }

    public HighLevelEventCasesDto ToDto()
    {
        // A field the resolver could not find maps to a null id instead of failing.
        return new HighLevelEventCasesDto(
            HighLevelEventId?.Id,
            CaseId?.Id
        );
    }

    private static Table? GetHighLevelEventCasesTable(IAppObjectResolver resolver)
    {
        if (
            resolver.TryGetTable(
                QueryConstants.PmtPrefixed("HIGH_LEVEL_EVENT_CASES"),
                out var table
            )
        )
            return table;

        return null;
    }
}
