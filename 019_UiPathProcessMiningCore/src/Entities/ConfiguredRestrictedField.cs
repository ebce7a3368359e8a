/*
 * Marks one field of a process app as restricted and holds the assignments made for it. Identity
 * is the app and field ids alone, so neither the Assignments contents nor the App reference affect
 * equality or hashing.
 */
using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Entities;

public class ConfiguredRestrictedField
{
    /// <summary>
    /// The other constructor chains here, so every instance gets a HashSet. The set drops any
    /// assignment whose app, field and assignee ids match one already added.
    /// </summary>
    public ConfiguredRestrictedField() => Assignments = new HashSet<ConfiguredRestrictedFieldAssignment>();

    public ConfiguredRestrictedField(AppId appId, FieldId fieldId)
        : this()
    {
        AppId = appId;
        FieldId = fieldId;
    }

    public AppId AppId { get; init; }
    public FieldId FieldId { get; init; } = FieldId.Empty;
    public ProcessApp App { get; set; } = null!;

    public ICollection<ConfiguredRestrictedFieldAssignment> Assignments { get; }

    /// <summary>
    /// The two-argument Equals is object.Equals. It returns true for two nulls and false for one
    /// null, otherwise it calls the virtual Equals.
    /// </summary>
    public static bool operator ==(ConfiguredRestrictedField? left, ConfiguredRestrictedField? right)
        => Equals(left, right);

    public static bool operator !=(ConfiguredRestrictedField? left, ConfiguredRestrictedField? right)
        => !Equals(left, right);

    public override bool Equals(object? obj)
    {
        if (obj is null)
            return false;

        if (ReferenceEquals(this, obj))
            return true;

        if (obj.GetType() != GetType())
            return false;

        return Equals((ConfiguredRestrictedField)obj);
    }

    public override int GetHashCode() => HashCode.Combine(AppId, FieldId);

    private bool Equals(ConfiguredRestrictedField other) => AppId.Equals(other.AppId) && FieldId == other.FieldId;
}
