/*
 * Wraps a sequence of table names returned as referenced tables.
 */
namespace UiPath.ProcessMining.Core.Dto;

public record ReferencedTablesResponseDto(IEnumerable<string> Tables);
