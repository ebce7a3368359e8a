/*
 * Generic LINQ helpers for splitting, finding duplicates in and overriding sequences.
 */
namespace UiPath.ProcessMining.Core.Extensions;

public static class EnumerableExtensions
{
    public static (IEnumerable<T> IfTrue, IEnumerable<T> IfFalse) PartitionBy<T>(this IEnumerable<T> items,
        Func<T, bool> predicate)
    {
        IEnumerable<T>? ifTrue = null;
        IEnumerable<T>? ifFalse = null;
        // GroupBy on a bool yields at most two groups; a side with no items stays null and becomes
        // an empty sequence below.
        foreach (var grouping in items.GroupBy(predicate))
        {
            if (grouping.Key)
            {
                ifTrue = grouping;
            }
            else
            {
                ifFalse = grouping;
            }
        }

        return (ifTrue ?? Enumerable.Empty<T>(), ifFalse ?? Enumerable.Empty<T>());
    }
    
    public static IEnumerable<T> GetDuplicates<T>(this IEnumerable<T> source)
    {
        // Uses default equality and is lazy; [1,2,2,3,3,3] yields 2 and 3, each only once.
        return source
            .GroupBy(x => x)
            .Where(g => g.Count() > 1)
            .Select(g => g.Key);
    }
    
    /// <summary>
    /// create a new collection by taking elements from source that are not overridden by overrides and
    /// then append the overrides.
    /// </summary>
    public static IEnumerable<TItem> Override<TItem,TKey>(this IEnumerable<TItem> source, Func<TItem,TKey> keySelector, IReadOnlyCollection<TItem> overrides)
    {
        var overridesSet = overrides.Select(keySelector).ToHashSet();
        // Source order is kept and the overrides go at the end: source A1,B1,C1 with overrides B2
        // keyed by letter gives A1,C1,B2.
        return source.Where(s => !overridesSet.Contains(keySelector(s))).Concat(overrides);
    }
}
