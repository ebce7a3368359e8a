using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UiPath.ProcessMining.Core.Converters;

/// <summary>
/// Writes a [Flags] enum as the array of the single flags it holds (["View", "Edit"]); reads such
/// an array, a comma-separated name list or a number.
/// </summary>
public sealed class FlagsEnumConverter<T> : JsonConverter<T> where T : struct, Enum
{
    public override void WriteJson(JsonWriter writer, T value, JsonSerializer serializer)
    {
        var bits = Convert.ToInt64(value);
        writer.WriteStartArray();
        foreach (var flag in Enum.GetValues<T>())
        {
            var flagBits = Convert.ToInt64(flag);
            if (flagBits != 0 && (flagBits & (flagBits - 1)) == 0 && (bits & flagBits) == flagBits)
            {
                writer.WriteValue(flag.ToString());
            }
        }
        writer.WriteEndArray();
    }

    public override T ReadJson(JsonReader reader, Type objectType, T existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        var token = JToken.Load(reader);
        return token.Type switch
        {
            JTokenType.Array => token.Values<string>().Aggregate(default(T), (all, name) =>
                (T)Enum.ToObject(typeof(T), Convert.ToInt64(all) | Convert.ToInt64(Enum.Parse<T>(name!, true)))),
            JTokenType.Integer => (T)Enum.ToObject(typeof(T), token.Value<long>()),
            _ => Enum.Parse<T>(token.Value<string>()!, true)
        };
    }
}
