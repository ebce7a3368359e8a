/*
 * An entity for a named set of rules that belongs to an app, holding a rules spec model, an object
 * table name and a set of assignments. Constructors chain into the parameterless one, so
 * Assignments starts as an empty HashSet whichever constructor is used. Value equality compares
 * Id, Name, Description, AppId and Model, and the == and != operators route through it, while the
 * hash uses only Id.
 */
using UiPath.ProcessMining.Core.Model.Permissions;

namespace UiPath.ProcessMining.Core.Entities;

public class ConfiguredSetOfRules
{
    public ConfiguredSetOfRules()
    {
        Assignments = new HashSet<ConfiguredSetOfRulesAssignment>();
    }

    /// <summary>
    /// Chains to the full constructor with ObjectTableName set to an empty string.
    /// </summary>
    public ConfiguredSetOfRules(SetOfRulesId id, AppId appId, string name, string description, SetOfRulesSpecDto model)
        : this(id, appId, name, description, model, string.Empty)
    {
    }

    public ConfiguredSetOfRules(SetOfRulesId id, AppId appId, string name, string description, SetOfRulesSpecDto model, string objectTableName)
        : this()
    {
        Id = id;
        AppId = appId;
        Name = name;
        Description = description;
        Model = model;
        ObjectTableName = objectTableName;
    }

    public SetOfRulesId Id { get; init; }

    public AppId AppId { get; init; }

    public string Name { get; set; } = string.Empty;

    public string Description { get; set; } = string.Empty;

    public ProcessApp? ProcessApp { get; set; } = null;

    public SetOfRulesSpecDto Model { get; set; } = null!;

    public string ObjectTableName { get; set; } = string.Empty;

    public AppProtectedObject AppProtectedObject { get; set; } = null!;

    /// <summary>
    /// Has no setter, so callers add to or remove from the set created in the constructor rather
    /// than replacing it.
    /// </summary>
    public ICollection<ConfiguredSetOfRulesAssignment> Assignments { get; }

    public static bool operator ==(ConfiguredSetOfRules? left, ConfiguredSetOfRules? right) => Equals(left, right);

    public static bool operator !=(ConfiguredSetOfRules? left, ConfiguredSetOfRules? right) => !Equals(left, right);

    public override bool Equals(object? obj)
    {
        if (obj is null)
            return false;

        if (ReferenceEquals(this, obj))
            return true;

        return obj.GetType() == GetType() && Equals((ConfiguredSetOfRules)obj);
    }

    /// <summary>
    /// Equal instances must share an Id, so hashing Id alone keeps equal objects in the same
    /// bucket; Id is init-only and does not change after construction.
    /// </summary>
    public override int GetHashCode() => Id.GetHashCode();

    /// <summary>
    /// Model goes through the static object.Equals, which handles null on either side.
    /// ObjectTableName, ProcessApp, AppProtectedObject and Assignments play no part in equality.
    /// </summary>
    private bool Equals(ConfiguredSetOfRules other) =>
        Id.Equals(other.Id) && Name == other.Name && Description == other.Description
        && AppId.Equals(other.AppId) && Equals(Model, other.Model);
}
