/*
 * Wraps a sequence of run-result entries, each pairing a status with an id.
 */
namespace UiPath.ProcessMining.Core.Model.Transformation;

public record DbtRunResultsDto(IEnumerable<DbtRunResultsEntryDto> Results);
