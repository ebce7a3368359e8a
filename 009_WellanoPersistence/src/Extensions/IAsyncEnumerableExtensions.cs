using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Wellano.Persistence.Extensions;

/// <summary>
/// Lazy async counterparts of LINQ operators. The shown methods pass no cancellation token to the
/// source, except SkipAsync.
/// </summary>
public static class IAsyncEnumerableExtensions
{
    /// <summary>
    /// Reads the whole source before returning. An empty source gives an empty list.
    /// </summary>
    public static async Task<List<T>> ToListAsync<T>(this IAsyncEnumerable<T> source)
    {
        List<T> result = [];
        await using IAsyncEnumerator<T> enumerator = source.GetAsyncEnumerator();
        while (await enumerator.MoveNextAsync())
        {
            T elem = enumerator.Current;
            result.Add(elem);
        }
        return result;
    }
    /// <summary>
    /// A zero or negative number skips nothing and yields every element.
    /// </summary>
    public static async IAsyncEnumerable<T> SkipAsync<T>(this IAsyncEnumerable<T> source, int number, [EnumeratorCancellation] CancellationToken cancellationToken)
    {
        var enumerator = source.GetAsyncEnumerator(cancellationToken);
        var skipped = 0;

        // Skipping stops early if the source ends before number elements.
        while (skipped < number && await enumerator.MoveNextAsync())
            skipped++;

        while (await enumerator.MoveNextAsync())
            yield return enumerator.Current;
    }
    /// <summary>
    /// The predicate runs once per element, only as the result is enumerated.
    /// </summary>
    public static async IAsyncEnumerable<T> WhereAsync<T>(this IAsyncEnumerable<T> source, Func<T, bool> predicate)
    {
        await using IAsyncEnumerator<T> enumerator = source.GetAsyncEnumerator();
        while (await enumerator.MoveNextAsync())
        {
            T elem = enumerator.Current;
            if (predicate(elem))
                yield return elem;
        }
    }
    public static async IAsyncEnumerable<J> SelectAsync<T, J>(this IAsyncEnumerable<T> source, Func<T, J> predicate)
    {
        await using IAsyncEnumerator<T> enumerator = source.GetAsyncEnumerator();
        while (await enumerator.MoveNextAsync())
        {
            T elem = enumerator.Current;
            yield return predicate(elem);
        }
    }
}
