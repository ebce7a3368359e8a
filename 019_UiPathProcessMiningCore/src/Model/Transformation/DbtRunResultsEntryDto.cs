/*
 * One run result: a status string and the Unique_id of the item it reports on.
 */
namespace UiPath.ProcessMining.Core.Model.Transformation;

public record DbtRunResultsEntryDto(
    string Status,
    string Unique_id);
