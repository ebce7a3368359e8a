namespace UiPath.ProcessMining.Core.Model.Permissions;

/// <summary>
/// One set of row-level rules, stored as the JSON of a configured set of rules; its filters are
/// ANDed into one table filter.
/// </summary>
public record SetOfRulesSpecDto(IReadOnlyList<IRuleDto> Filters);

/// <summary>
/// The sets of rules that apply to a user; a row is visible when it matches any one set.
/// </summary>
public record CombinedSetOfRulesSpecDto(IReadOnlyList<SetOfRulesSpecDto> Items)
{
    /// <summary>No sets of rules: nothing is restricted.</summary>
    public CombinedSetOfRulesSpecDto() : this([])
    {
    }

    public bool IsEmpty => Items.Count == 0;
}
