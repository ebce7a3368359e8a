/*
 * Writes ScheduledDagRunParams as a flat JSON object. Each task parameter becomes a top-level
 * property named by its key, and callback_base_url follows when a callback URL is set. Reading
 * goes to the serializer with the same options.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using System.Text.Json.Serialization;
using UiPath.ProcessMining.Core.Constants;

namespace UiPath.ProcessMining.Core.Model.DataPipeline;

public class ScheduledDagRunParamsConverter : JsonConverter<ScheduledDagRunParams>
{
    public override ScheduledDagRunParams Read(
        ref Utf8JsonReader reader,
        Type typeToConvert,
        JsonSerializerOptions options
    )
    {
        // Throws InvalidOperationException when the JSON is a null literal.
        return JsonSerializer.Deserialize<ScheduledDagRunParams>(ref reader, options)
          ?? throw new InvalidOperationException();
    }

    public override void Write(
        Utf8JsonWriter writer,
        ScheduledDagRunParams value,
        JsonSerializerOptions options
    )
    {
        writer.WriteStartObject();

        foreach (var entry in value.TaskParams)
        {
            writer.WritePropertyName(entry.Key);
            // The runtime type is used, so all of the value's members are written, not only those
            // of its declared type.
            JsonSerializer.Serialize(writer, entry.Value, entry.Value.GetType(), options);
        }

        if (value.CallbackBaseUrl is not null)
        {
            writer.WritePropertyName("callback_base_url");
            writer.WriteStringValue(value.CallbackBaseUrl.ToString());
        }

        writer.WriteEndObject();
    }
}
