using Wellano.Extractors.Common;
using Wellano.Extractors.Conversion;

namespace Wellano.Connections
{
    /// <summary>
    /// Provides extension methods to <see cref="IDestination"/>s.
    /// </summary>
    public static class DestinationExtension
    {
        /// <summary>
        /// Invokes <see cref="IResultTable"/> exports asynchronously.
        /// </summary>
        public static Task WriteResultTableAsync(this IDestination d, IResultTable table, CancellationToken cancellationToken)
        {
            // Cancellation is only checked before the write starts; once the synchronous write
            // begins it runs to the end.
            cancellationToken.ThrowIfCancellationRequested();
            // continue synchronously
            d.WriteResultTable(table);

            return Task.CompletedTask;
        }
    }
}
