using Wellano.Json;

namespace Wellano.Persistence.Secrets;

/// <summary>
/// The secrets of a connection in plain text, kept apart from its definition file.
/// </summary>
public sealed class UnprotectedSecrets : JsonSerializableObject
{
    public string? Password { get; set; }

    /// <summary>
    /// Whether any secret is set.
    /// </summary>
    public bool Any() => !string.IsNullOrEmpty(Password);

    public override void ReadJsonProperty(JsonReader reader, string member)
    {
        switch (member)
        {
            case "password":
                Password = reader.ReadString();
                break;
            default:
                base.ReadJsonProperty(reader, member);
                break;
        }
    }

    public override void WriteJsonFields(JsonWriter writer)
    {
        base.WriteJsonFields(writer);
        writer.Write("password", Password);
    }
}
