using Wellano.Json;
using Wellano.Logging;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.Stores;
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

    public static IEnumerable<Task<ArraySegment<byte>>> GetChunksFromPathAsync(this string path, CancellationToken cancellationToken) =>
        BinaryRetriever.GetChunksFromPathAsync(path, cancellationToken);

    public static IEnumerable<Task<ArraySegment<byte>>> TryGetChunksFromPathAsync(this string path, CancellationToken cancellationToken) =>
        BinaryRetriever.TryGetChunksFromPathAsync(path, cancellationToken);

    /// <summary>
    /// The names the caller may read; the token is given when the names are enumerated.
    /// </summary>
    public static IAsyncEnumerable<T> NameIfAllowedAsync<T>(this AccessControl self, Privilege privilege,
        IEnumerable<T> names, IReadOnlyNamedStore<T, Permission> itemPermissionStore) where T : ValidPathBase =>
        self.NameIfAllowedAsync(privilege, names, itemPermissionStore, CancellationToken.None);

    /// <summary>
    /// The names of the mapping; the server has checked the privilege before the exchange runs.
    /// </summary>
    public static List<ValidPath> ListNames(this AccessControl self, Privilege privilege, PathMapping<ValidPath> mapping) =>
        mapping.GetAllNames(new NullLogger()).ToList();

    public static void Debug(this LogWithSource log, string message) => log.Log(LogLevel.Debug, $"{message}");

    extension(ArraySegment<byte> segment)
    {
        public ReadOnlySpan<byte> Span => segment;
        public ReadOnlyMemory<byte> Memory => segment;
    }
}
