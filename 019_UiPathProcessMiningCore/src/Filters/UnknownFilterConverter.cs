using System.Text.Json;
using System.Text.Json.Serialization;

namespace UiPath.ProcessMining.Core.Filters;

/// <summary>
/// Reads a filter of an unmapped kind into UnknownFilterDto, whose constructor rejects it with the
/// kind and type that were sent.
/// </summary>
public class UnknownFilterConverter : JsonConverter<UnknownFilterDto>
{
    public override UnknownFilterDto Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        using var document = JsonDocument.ParseValue(ref reader);
        return new UnknownFilterDto(Text(document.RootElement, "kind"), Text(document.RootElement, "type"));
    }

    public override void Write(Utf8JsonWriter writer, UnknownFilterDto value, JsonSerializerOptions options)
        => throw new NotSupportedException();

    private static string? Text(JsonElement root, string name)
        => root.ValueKind == JsonValueKind.Object
            ? root.EnumerateObject().FirstOrDefault(p => p.Name.Equals(name, StringComparison.OrdinalIgnoreCase)) is { Value.ValueKind: JsonValueKind.String } p ? p.Value.GetString() : null
            : null;
}
