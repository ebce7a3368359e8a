/*
 * Links one process app and one user principal to a combined rules spec. Equality and hashing use
 * AppId, UserId and Model, while the ProcessApp and User navigation properties are ignored. The ==
 * and != operators go through object.Equals(left, right), which handles null and same-reference
 * cases first, so two null operands compare equal.
 */
namespace UiPath.ProcessMining.Core.Entities;

using System;
using Model.Permissions;

public class SetOfRules
{
    public SetOfRules() { }

    public SetOfRules(AppId appId, PrincipalId userId, CombinedSetOfRulesSpecDto model)
    {
        AppId = appId;
        UserId = userId;
        Model = model;
    }

    /// <summary>
    /// The init-only keys can be set only during construction or in an object initializer, so the
    /// hash stays stable afterwards.
    /// </summary>
    public AppId AppId { get; init; }

    public PrincipalId UserId { get; init; }

    public CombinedSetOfRulesSpecDto Model { get; init; } = null!;

    public ProcessApp ProcessApp { get; set; } = null!;
    public Principal User { get; set; } = null!;

    public static bool operator ==(SetOfRules left, SetOfRules right) => Equals(left, right);

    public static bool operator !=(SetOfRules left, SetOfRules right) => !Equals(left, right);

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

        if (obj.GetType() != GetType())
        {
            return false;
        }

        // The cast cannot fail here, because the exact runtime type was checked just above.
        return Equals((SetOfRules)obj);
    }

    public override int GetHashCode() => HashCode.Combine(AppId, UserId, Model);

    /// <summary>
    /// The Model comparison depends on whatever equality CombinedSetOfRulesSpecDto defines.
    /// </summary>
    private bool Equals(SetOfRules other) => AppId.Equals(other.AppId) && UserId.Equals(other.UserId) && Model.Equals(other.Model);
}
