/*
 * Serializes a FieldId as a plain JSON string, writing null when the value is null or its text is
 * empty. Only string tokens are read back; any other token, such as a number or null, yields null.
 */
using System;
using Newtonsoft.Json;

namespace UiPath.ProcessMining.Core.Apps;

public class FieldIdConverter : JsonConverter
{
    public override bool CanConvert(Type objectType) => objectType == typeof(FieldId);

    public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
    {
        if (value == null || value.ToString() == string.Empty)
            writer.WriteNull();
        else
            writer.WriteValue(value.ToString());
    }

    public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
        => reader.Value is string @string
            ? new FieldId(@string)
            : null;
}
