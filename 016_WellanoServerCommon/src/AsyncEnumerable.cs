/*
 * Adapts synchronous values into async streams: a shared empty stream, a wrapper that replays a
 * sequence, and a one-item stream. Each iterator hands out its items without awaiting, then awaits
 * Task.Yield once at the end, so only the final MoveNextAsync that reports completion can finish
 * asynchronously.
 */
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Threading.Tasks.Sources;

namespace Wellano.Server.Common;

public static class AsyncEnumerable
{
    public static IAsyncEnumerable<T> Empty<T>()
    {
        // The same instance is returned on every call; it has no fields, so sharing it carries no
        // per-enumeration state.
        return EmptyAsyncEnumerator<T>.Instance;
    }

    public static async IAsyncEnumerable<T> AsAsyncEnumerable<T>(this IEnumerable<T> self)
    {
        foreach (T item in self)
        {
            yield return item;
        }

        // Reached only after the last item, so an empty source still awaits once before ending.
        await Task.Yield();
    }

    /// <summary>Iterates once and awaits once.</summary>
    public static async IAsyncEnumerable<T> AsIterAsync<T>(this T self)
    {
        yield return self;
        await Task.Yield();
    }

    /// <summary>Not a heavyweight enumerator.</summary>
    /// <remarks>
    /// <see cref="System.Linq.AsyncEnumerable.GetAsyncEnumerator" /> does not adequately handle cancellation. Therefore I
    /// provide an exact fix.
    /// </remarks>
    /// <see href="https://github.com/dotnet/efcore/issues/33855" />
    private class EmptyAsyncEnumerator<T> : IAsyncEnumerator<T>, IAsyncDisposable, IAsyncEnumerable<T>
    {
        public static readonly EmptyAsyncEnumerator<T> Instance = new EmptyAsyncEnumerator<T>();

        public ValueTask DisposeAsync()
        {
            return default;
        }

        /// <summary>
        /// Cancellation is checked only when enumeration begins: an already-cancelled token throws
        /// OperationCanceledException, and later cancellation is never observed because
        /// MoveNextAsync does not wait.
        /// </summary>
        [SuppressMessage("Style", "VSTHRD200:Use \"Async\" suffix for async methods")]
        public IAsyncEnumerator<T> GetAsyncEnumerator(CancellationToken cancellationToken)
        {
            // https://github.com/dotnet/efcore/issues/33855
            cancellationToken.ThrowIfCancellationRequested();

            // The instance is its own enumerator, since there is no position to track.
            return this;
        }

        [SuppressMessage("Style", "VSTHRD200:Use \"Async\" suffix for async methods")]
        public ValueTask<bool> MoveNextAsync()
        {
            // Always false, so Current is never meant to be read.
            return new ValueTask<bool>(false);
        }

        public T Current => default!;
    }
}
