using System.Collections.Generic;
using Wellano.Common;

namespace Wellano.Extractors.Common;

/// <summary>
/// Extension methods to allow easier handling of collections and lists, especially given their new deep-copy capabilities.
/// </summary>
public static class Extensions
{
    /// <summary>
    /// Returns a new instance of <paramref name="deepCopyable"/> that is deep-copied from the original instance.
    /// </summary>
    /// <returns>Returns a new instance of <paramref name="deepCopyable"/> that is deep-copied from the original instance.</returns>
    public static T CopyDeep<T>(this T deepCopyable) where T: IDeepCopyable => (T)deepCopyable.ObjectCopyDeep();

    /// <summary>
    /// Returns a new list instance that contains a copy of all values of <paramref name="list"/>.
    /// </summary>
    /// <returns>Returns a new collection instance that contains the values of <paramref name="list"/>.</returns>
    public static IList<T> CopyDeep<T>(this IList<T> list) where T : IDeepCopyable
    {
        // A null source yields null rather than an empty list, so optional collections can be
        // passed straight through.
        if (list == null) return null;

        var count = list.Count;
        // Capacity is preset to the source count. Each element is copied through ObjectCopyDeep,
        // so a null element makes the copy throw.
        var result = new List<T>(count);
        for (var i = 0; i < count; i++) result.Add(list[i].CopyDeep());
        return result;
    }

    /// <summary>
    /// Returns a new named list instance that contains a copy of all values of <paramref name="list"/>.
    /// </summary>
    /// <returns>Returns a new collection instance that contains the values of <paramref name="list"/>.</returns>
    public static NamedList<T> CopyDeep<T>(this NamedList<T> list) where T : IDeepCopyable, IHasName
    {
        if (list == null) return null;

        var count = list.Count;
        // The result is a new NamedList, so adding or removing entries in the copy does not affect
        // the source. Elements keep the source order.
        var result = new NamedList<T>(count);
        for (var i = 0; i < count; i++) result.Add(list[i].CopyDeep());
        return result;
    }

    /// <summary>
    /// Returns a new collection instance that contains a copy of all values of <paramref name="collection"/>.
    /// </summary>
    /// <returns>Returns a new collection instance that contains the values of <paramref name="collection"/>.</returns>
    public static ICollection<T> CopyDeep<T>(this ICollection<T> collection) where T: IDeepCopyable
    {
        if (collection == null) return null;

        var count = collection.Count;
        // The result is always a List<T>, whatever the source type was. Only the element order of
        // the source's enumeration is kept.
        var result = new List<T>(count);
        foreach (var value in collection) result.Add(value.CopyDeep());
        return result;
    }

    /// <summary>
    /// Returns a new collection instance that contains a copy of all values of <paramref name="dictionary"/>.
    /// </summary>
    /// <returns>Returns a new collection instance that contains the values of <paramref name="dictionary"/>.</returns>
    public static Dictionary<string, T> CopyDeep<T>(this IReadOnlyDictionary<string, T> dictionary) where T : IDeepCopyable
    {
        if (dictionary == null) return null;

        var count = dictionary.Count;
        // Only values are deep copied; key strings are shared. The new dictionary uses the default
        // string comparer, not any comparer of the source.
        var result = new Dictionary<string, T>(count);
        foreach (var entry in dictionary)
        {
            result.Add(entry.Key, entry.Value.CopyDeep());
        }

        return result;
    }
}
