/*
 * Drains an async sequence into a list and passes the cancellation token to the enumeration; a
 * null source throws before enumeration starts.
 */
namespace UiPath.ProcessMining.Core.Extensions;

public static class AsyncEnumerableExtensions
{
    public static async Task<IReadOnlyCollection<T>> AllResultsAsync<T>(this IAsyncEnumerable<T> asyncEnumerable, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(asyncEnumerable);
        var items = new List<T>();
        await foreach (var item in asyncEnumerable.WithCancellation(cancellationToken))
        {
            items.Add(item);
        }

        return items;
    }
}
