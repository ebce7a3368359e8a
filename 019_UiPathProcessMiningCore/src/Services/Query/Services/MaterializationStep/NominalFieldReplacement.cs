/*
 * Derives three names for one column field from its Id: a prefixed mapping table, a
 * distinct-values subquery and a prefixed sequence.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Constants;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;
public record NominalFieldReplacement(ColumnField Field)
{
    private readonly string _mappingTable = Utils.GenerateIdentifier(QueryConstants.QmPrefixed($"intmap_{Field.Id}"));
    private readonly string _distinctValuesSubQueryName = Utils.GenerateIdentifier($"{Field.Id}_distinct_values");
    public string DistinctValuesSubQueryName => _distinctValuesSubQueryName;
    public string MappingTable => _mappingTable;
    /// <summary>
    /// Unlike the other two names, this one is rebuilt on every read and does not go through
    /// Utils.GenerateIdentifier.
    /// </summary>
    public string SequenceName => QueryConstants.QmPrefixed($"seq_{Field.Id}");
}
