using Newtonsoft.Json;

namespace UiPath.ProcessMining.Core.ExceptionHandling;

/// <summary>
/// Writes a message key by its name, the form lookups use; reads a name or a number. A name that
/// no member has reads as GenericError.
/// </summary>
public sealed class ErrorMessageKeysJsonConverter : JsonConverter<ErrorMessageKeys>
{
    public override void WriteJson(JsonWriter writer, ErrorMessageKeys value, JsonSerializer serializer) =>
        writer.WriteValue(value.ToString());

    public override ErrorMessageKeys ReadJson(JsonReader reader, Type objectType, ErrorMessageKeys existingValue, bool hasExistingValue, JsonSerializer serializer) =>
        reader.TokenType switch
        {
            JsonToken.Integer => (ErrorMessageKeys)Convert.ToInt32(reader.Value),
            JsonToken.String when Enum.TryParse<ErrorMessageKeys>((string)reader.Value!, true, out var key) => key,
            _ => ErrorMessageKeys.GenericError
        };
}
