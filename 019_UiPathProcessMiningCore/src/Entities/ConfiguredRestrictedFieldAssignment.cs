/*
 * Links one principal to one restricted field of a process app. Identity is the app, field and
 * assignee ids. All three are init-only, so the hash stays fixed once the object is built, which
 * keeps it stable inside the parent's Assignments HashSet.
 */
using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Entities;

public class ConfiguredRestrictedFieldAssignment
{
    /// <summary>
    /// With no arguments, FieldId keeps FieldId.Empty and the other ids keep their defaults unless
    /// an object initializer sets them.
    /// </summary>
    public ConfiguredRestrictedFieldAssignment() { }

    public ConfiguredRestrictedFieldAssignment(AppId appId, FieldId fieldId, PrincipalId assigneeId)
    {
        AppId = appId;
        FieldId = fieldId;
        AssigneeId = assigneeId;
    }

    public AppId AppId { get; init; }
    public FieldId FieldId { get; init; } = FieldId.Empty;
    public PrincipalId AssigneeId { get; init; }
    public ProcessApp App { get; set; } = null!;
    public ConfiguredRestrictedField RestrictedField { get; set; } = null!;
    public Principal Assignee { get; set; } = null!;

    public static bool operator ==(ConfiguredRestrictedFieldAssignment? left, ConfiguredRestrictedFieldAssignment? right)
        => Equals(left, right);

    public static bool operator !=(ConfiguredRestrictedFieldAssignment? left, ConfiguredRestrictedFieldAssignment? right)
        => !Equals(left, right);

    public override bool Equals(object? obj)
    {
        if (obj is null)
            return false;

        if (ReferenceEquals(this, obj))
            return true;

        if (obj.GetType() != GetType())
            return false;

        return Equals((ConfiguredRestrictedFieldAssignment)obj);
    }

    public override int GetHashCode() => HashCode.Combine(AppId, FieldId, AssigneeId);

    /// <summary>
    /// App, RestrictedField and Assignee are left out of this comparison. An assignment whose
    /// references are not loaded still equals one with the same ids whose references are loaded.
    /// </summary>
    private bool Equals(ConfiguredRestrictedFieldAssignment other) => AppId.Equals(other.AppId) && FieldId == other.FieldId && AssigneeId.Equals(other.AssigneeId);
}
