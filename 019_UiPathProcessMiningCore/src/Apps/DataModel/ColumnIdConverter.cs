/*
 * Lets Newtonsoft.Json write a ColumnId as its plain string value and read a JSON string token
 * back into a ColumnId.
 */
using Newtonsoft.Json;

namespace UiPath.ProcessMining.Core.Apps.DataModel;

public class ColumnIdConverter : JsonConverter
{
    public override bool CanConvert(Type objectType) =>
        objectType == typeof(ColumnId);
    
    public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
    {
        // ReSharper disable once HeapView.BoxingAllocation
        writer.WriteValue(value?.ToString());
    }

    public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
    {
        // Any token whose value is not a string, such as null or a number, yields null rather than
        // throwing.
        return reader.Value is string readValue
                   ? new ColumnId(readValue)
                   : null;
    }
}
