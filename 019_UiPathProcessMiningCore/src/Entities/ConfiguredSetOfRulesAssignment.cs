/*
 * Links one set of rules to one principal by their ids, with navigation properties for both ends.
 * Equality and hashing look only at the two ids, so two instances with the same pair are equal
 * even if their navigation properties differ.
 */
namespace UiPath.ProcessMining.Core.Entities;

public class ConfiguredSetOfRulesAssignment
{
    /// <summary>
    /// Leaves both ids at their defaults; the navigation properties are declared non-null but are
    /// not set here.
    /// </summary>
    public ConfiguredSetOfRulesAssignment()
    {
    }

    public ConfiguredSetOfRulesAssignment(SetOfRulesId setOfRulesId, PrincipalId assigneeId)
    {
        SetOfRulesId = setOfRulesId;
        AssigneeId = assigneeId;
    }

    public SetOfRulesId SetOfRulesId { get; init; }

    public ConfiguredSetOfRules SetOfRules { get; set; } = null!;

    public PrincipalId AssigneeId { get; init; }

    public Principal Assignee { get; set; } = null!;

    public static bool operator ==(ConfiguredSetOfRulesAssignment? left, ConfiguredSetOfRulesAssignment? right) => Equals(left, right);

    public static bool operator !=(ConfiguredSetOfRulesAssignment? left, ConfiguredSetOfRulesAssignment? right) => !Equals(left, right);

    public override bool Equals(object? obj)
    {
        if (obj is null)
            return false;

        if (ReferenceEquals(this, obj))
            return true;

        return obj.GetType() == GetType() && Equals((ConfiguredSetOfRulesAssignment)obj);
    }

    /// <summary>
    /// Combines the same two ids that Equals compares, so equal pairs always hash alike.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(SetOfRulesId, AssigneeId);

    private bool Equals(ConfiguredSetOfRulesAssignment other) =>
        SetOfRulesId.Equals(other.SetOfRulesId) && AssigneeId.Equals(other.AssigneeId);
}
