/*
 * Holds one JSON value stored for a principal under an app key, with value equality over
 * principal, key and value; the App reference starts as null! and is left out of equality and
 * hashing.
 */
using Newtonsoft.Json.Linq;

namespace UiPath.ProcessMining.Core.Entities;

#pragma warning disable CS8618
public sealed class UserDataEntry : IEquatable<UserDataEntry>
{
    public UserDataEntry(PrincipalId principalId, AppId key, JToken value)
    {
        PrincipalId = principalId;
        Key = key;
        App = null!;
        Value = value;
    }

    public PrincipalId PrincipalId { get; set; }

    public AppId Key { get; set; }

    public ProcessApp App { get; set; }

    public JToken Value { get; set; }

    /// <summary>
    /// Hashing uses the same three members as Equals, so equal entries hash alike.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(PrincipalId, Key, Value);

    public override bool Equals(object? obj)
    {
        return obj != null && (ReferenceEquals(this, obj) || obj.GetType() == GetType() && Equals((UserDataEntry)obj));
    }

    public bool Equals(UserDataEntry other)
    {
        return other != null && PrincipalId.Equals(other.PrincipalId) && Key.Equals(other.Key) && Value.Equals(other.Value);
    }
}
#pragma warning restore CS8618
