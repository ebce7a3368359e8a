using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Constants;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

/// <summary>
/// An id field whose values are numbered: the sequence that hands out the numbers and the table
/// that maps each value to its number, both named after the field.
/// </summary>
public record IdFieldReplacement(IdField Field)
{
    public string MappingTable { get; } = Utils.GenerateIdentifier(QueryConstants.QmPrefixed($"int_id_mapping__{Field.Id.Value}"));

    public string SequenceName { get; } = Utils.GenerateIdentifier(QueryConstants.QmPrefixed($"int_id_seq__{Field.Id.Value}"));
}
