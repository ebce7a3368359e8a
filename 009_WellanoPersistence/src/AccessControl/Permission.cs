using Wellano.Json;
using Wellano.Persistence.Error;

namespace Wellano.Persistence.AccessControl;

/// <summary>
/// A permission.
/// </summary>
public sealed class Permission : JsonSerializableObject, INotFound
{
    /// <summary>
    /// Gets a value indicating whether this instance is restricted.
    /// </summary>
    public bool IsRestricted
    {
        get => isRestricted == true;
        // False is kept as null so an unrestricted permission leaves the field unset in JSON and
        // reads back as false.
        set => isRestricted = value ? true : null;
    }

    private bool? isRestricted;

    /// <summary>
    /// Gets or sets the users.
    /// </summary>
    public IList<PermissionEntry> Users { get; set; } = [];

    /// <summary>
    /// Gets or sets the groups.
    /// </summary>
    public IList<PermissionEntry> Groups { get; set; } = [];

    /// <summary>
    /// Gets the group IDs.
    /// </summary>
    public IList<string> GroupIds => Groups.Select(g => g.Id).ToArray();

    /// <summary>
    /// Gets or sets the active directory users.
    /// </summary>
    public IList<PermissionEntry> ActiveDirectoryUsers { get; set; } = [];

    /// <summary>
    /// Gets or sets the active directory groups.
    /// </summary>
    public IList<PermissionEntry> ActiveDirectoryGroups { get; set; } = [];

    /// <inheritdoc />
    public override void ReadJsonProperty(JsonReader reader, string member)
    {
        // Unknown members go to the base class, so extra fields do not fail reading.
        switch (member)
        {
            case "restricted":
                // Going through the setter means an explicit false is stored as null, the same as
                // an absent field.
                IsRestricted = reader.ReadBoolean();
                break;
            case "xuUsers":
                Users = reader.ReadObjects<PermissionEntry>();
                break;
            case "xuGroups":
                Groups = reader.ReadObjects<PermissionEntry>();
                break;
            case "adUsers":
                ActiveDirectoryUsers = reader.ReadObjects<PermissionEntry>();
                break;
            case "adGroups":
                ActiveDirectoryGroups = reader.ReadObjects<PermissionEntry>();
                break;
            default:
                base.ReadJsonProperty(reader, member);
                break;
        }
    }

    /// <inheritdoc />
    public override void WriteJsonFields(JsonWriter writer)
    {
        // Empty lists are omitted; on read the property then keeps its empty default, so empty and
        // absent are equivalent.
        static void WriteIfNotEmpty(JsonWriter writer, string name, ICollection<PermissionEntry> permissionEntries)
        {
            if (permissionEntries.Count is 0) return;
            writer.Write(name, permissionEntries);
        }

        base.WriteJsonFields(writer);
        // Writes the nullable field, not IsRestricted, so unrestricted permissions write null
        // here.
        writer.Write("restricted", isRestricted);
        WriteIfNotEmpty(writer, "xuUsers", Users);
        WriteIfNotEmpty(writer, "xuGroups", Groups);
        WriteIfNotEmpty(writer, "adUsers", ActiveDirectoryUsers);
        WriteIfNotEmpty(writer, "adGroups", ActiveDirectoryGroups);
    }

    /// <summary>
    /// Gets a not found exception.
    /// </summary>
    /// <param name="inner">The inner exception.</param>
    public static NotFoundException NotFound(Exception? inner) =>
        NotFoundException.PermissionNotFound(inner);
}
