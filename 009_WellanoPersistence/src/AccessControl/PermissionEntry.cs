using Wellano.Json;

namespace Wellano.Persistence.AccessControl;

/// <summary>
/// A permission entry.
/// </summary>
public sealed class PermissionEntry : JsonSerializableObject
{
    /// <summary>
    /// Gets or sets the ID.
    /// </summary>
    public string Id { get; set; } = string.Empty;

    /// <summary>
    /// Privilege.None is kept as null so the two states cannot diverge; the getter maps null back
    /// to None.
    /// </summary>
    private Privilege? privilege;

    /// <summary>
    /// Gets or sets the privilege.
    /// </summary>
    public Privilege Privilege
    {
        get => privilege ?? Privilege.None;
        // Assigning None clears the field, so an entry never holds None explicitly.
        set => privilege = value is Privilege.None ? null : value;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PermissionEntry" /> class.
    /// </summary>
    public PermissionEntry()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PermissionEntry" /> class.
    /// </summary>
    /// <param name="id"></param>
    /// <param name="privilege"></param>
    public PermissionEntry(string id, Privilege privilege)
    {
        Id = id;
        Privilege = privilege;
    }

    /// <summary>
    /// Returns whether the privilege is part of this instance.
    /// </summary>
    /// <param name="value"></param>
    public bool HasPrivilege(Privilege value) => Privilege.HasFlag(value);

    /// <inheritdoc />
    public override void ReadJsonProperty(JsonReader reader, string member)
    {
        switch (member)
        {
            case "id":
                Id = reader.ReadString();
                break;
            case "privilege":
                // Read through the setter, so a stored None becomes null just like an assigned
                // one.
                Privilege = reader.ReadEnum<Privilege>();
                break;
            default:
                base.ReadJsonProperty(reader, member);
                break;
        }
    }

    /// <inheritdoc />
    public override void WriteJsonFields(JsonWriter writer)
    {
        base.WriteJsonFields(writer);
        writer.Write("id", Id);
        writer.Write("privilege", Privilege);
    }
}
