namespace UiPath.ProcessMining.Core.Utils;

public static class DictionaryMerge
{
    /// <summary>
    /// A new dictionary with the keys of both; where both hold a key, resolve gets the first's value
    /// and then the second's. A null first dictionary counts as empty.
    /// </summary>
    public static IDictionary<TKey, TValue> Merge<TKey, TValue>(this IDictionary<TKey, TValue>? first,
        IDictionary<TKey, TValue> second, Func<TValue, TValue, TValue> resolve) where TKey : notnull
    {
        var result = new Dictionary<TKey, TValue>(first ?? new Dictionary<TKey, TValue>());
        foreach (var (key, value) in second)
            result[key] = result.TryGetValue(key, out var existing) ? resolve(existing, value) : value;
        return result;
    }
}
