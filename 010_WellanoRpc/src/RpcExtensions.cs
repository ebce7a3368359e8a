using Wellano.Json;
using Wellano.Logging;
using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings;

namespace Wellano.Rpc;

/// <summary>
/// Members the RPC files call on types of 014: the JSON text of an object and back, and the
/// bytes of an encoded segment as span or memory.
/// </summary>
internal static class RpcExtensions
{
    public static string ToJson(this IJsonSerializable value) => JsonWriter.ToJson(value);

    public static T FromJson<T>(this string json) where T : IJsonSerializable, new() => JsonReader.FromJson<T>(json);

    /// <summary>
    /// The names of a mapping, handed out one by one as the exchanges enumerate them.
    /// </summary>
    public static async IAsyncEnumerable<T> GetAllNames<T>(this PathMapping<T> mapping, LogWithSource log)
        where T : ValidPathBase, new()
    {
        foreach (var name in mapping.GetAllNames(log.WithoutSource))
        {
            yield return name;
        }

        await Task.CompletedTask;
    }

    extension(ArraySegment<byte> segment)
    {
        public ReadOnlySpan<byte> Span => segment;
        public ReadOnlyMemory<byte> Memory => segment;
    }
}
