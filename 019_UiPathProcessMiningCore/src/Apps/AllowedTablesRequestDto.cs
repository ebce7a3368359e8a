/*
 * Carries the names of the group-by and metric tables an app uses.
 */
namespace UiPath.ProcessMining.Core.Apps;

public record AllowedTablesRequestDto(IEnumerable<string> UsedGroupByTables, IEnumerable<string> UsedMetricTables);
