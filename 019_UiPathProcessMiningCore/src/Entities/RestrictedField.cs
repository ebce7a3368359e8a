/*
 * Links one field of a process app to one user. Equality and hashing use only the app, field and
 * user ids, so the ProcessApp and User objects never affect comparison.
 */
using System;
using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Entities;

public class RestrictedField
{
    public ProcessApp ProcessApp { get; set; } = null!;
    public FieldId FieldId { get; init; } = FieldId.Empty;
    public Principal User { get; set; } = null!;

    public RestrictedField()
    {
    }

    /// <summary>
    /// ProcessApp and User stay null until assigned.
    /// </summary>
    public RestrictedField(AppId appId, FieldId fieldId, PrincipalId userId)
    {
        AppId = appId;
        FieldId = fieldId;
        UserId = userId;
    }

    public AppId AppId { get; init; }

    public PrincipalId UserId { get; init; }

    public static bool operator ==(RestrictedField left, RestrictedField right)
    {
        // Static object.Equals handles null on either side before calling the override.
        return Equals(left, right);
    }

    public static bool operator !=(RestrictedField left, RestrictedField right)
    {
        return !Equals(left, right);
    }

    public override bool Equals(object obj)
    {
        if (obj is null)
        {
            return false;
        }

        if (ReferenceEquals(this, obj))
        {
            return true;
        }

        // Requires an exact type match, so a derived instance never equals a base one.
        if (obj.GetType() != GetType())
        {
            return false;
        }

        return Equals((RestrictedField)obj);
    }

    public override int GetHashCode()
    {
        // Uses the same three ids as Equals.
        return HashCode.Combine(AppId, FieldId, UserId);
    }

    private bool Equals(RestrictedField other)
    {
        return AppId.Equals(other.AppId) && FieldId == other.FieldId && UserId.Equals(other.UserId);
    }
}
