namespace UiPath.ProcessMining.Core.Utils;

public static class DictionaryExtensions
{
    /// <summary>
    /// The value under the key, or default when the key is absent.
    /// </summary>
    public static TValue? TryGetValue<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> dictionary, TKey key) =>
        dictionary.TryGetValue(key, out var value) ? value : default;
}
