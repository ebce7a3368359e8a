namespace UiPath.ProcessMining.Core.Utils;

/// <summary>
/// Collection helpers; callers outside this namespace write them as Utils.Utils.X.
/// </summary>
public static class Utils
{
    /// <summary>
    /// The value under the key, or default when the key is absent.
    /// </summary>
    public static TValue? TryGetValue<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> dictionary, TKey key) =>
        dictionary.TryGetValue(key, out var value) ? value : default;

    /// <summary>
    /// The value under the key, or the given default (default when none is given) when the key is absent.
    /// </summary>
    public static TValue TryGetValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue = default!) =>
        dictionary.TryGetValue(key, out var value) ? value : defaultValue;

    /// <summary>
    /// Adds the items to the collection and returns it.
    /// </summary>
    public static TCollection IntoCollection<T, TCollection>(this IEnumerable<T> items, TCollection collection)
        where TCollection : ICollection<T>
    {
        foreach (var item in items)
            collection.Add(item);
        return collection;
    }

    /// <summary>
    /// Reads the JSON as T; false, with a default result, when the text is not valid JSON for T.
    /// </summary>
    public static bool TryDeserialize<T>(string json, out T? result)
    {
        try
        {
            result = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json);
            return true;
        }
        catch (Newtonsoft.Json.JsonException)
        {
            result = default;
            return false;
        }
    }
}
