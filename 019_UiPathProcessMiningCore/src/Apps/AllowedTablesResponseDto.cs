/*
 * Holds the group-by and metric table names reported as allowed.
 */
namespace UiPath.ProcessMining.Core.Apps;

public record AllowedTablesResponseDto(IEnumerable<string> AllowedGroupByTables, IEnumerable<string> AllowedMetricTables);
