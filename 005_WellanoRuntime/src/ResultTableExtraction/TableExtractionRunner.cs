/*
 * Starts result-table extractions whose rows only flow once a destination arrives. Each public
 * entry picks a producer: a live extractor on an RFC connection (with or without writing to a
 * cache), a preview with a row limit, a preview with dummy rows, or a replay from a cache entry.
 * Start wraps the producer in a background task. That task waits on the Runner for the
 * destination, prepares it with the converted columns, runs the producer and then marks the runner
 * finished. The Runner and the task go into an ExtractionHandle together with
 * run.BuildDestination, and the Runner counts rows as each table is written.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ERPConnect;
using Wellano.Connections;
using Wellano.Extractors.Common;
using Wellano.Extractors.Table;
using Wellano.Runtime.Core;
using Wellano.Runtime.ResultCache;
using Wellano.Runtime.TeltaRa;

namespace Wellano.Runtime.ResultTableExtraction;

/// <summary>
/// Runs a result-table extraction behind an ExtractionHandle: the rows start to flow once the
/// handle has built the destination, each table passing through the run's conversion.
/// </summary>
internal static class TableExtractionRunner
{
    /// <summary>
    /// Hands the destination from the handle to the running extraction and counts its rows.
    /// </summary>
    private sealed class Runner : INeedDestination
    {
        /// <summary>
        /// Completed at most once, by SetDestination, SetError or DisposeAsync, since the Try
        /// methods ignore later calls; asynchronous continuations keep the background task from
        /// resuming inline on the thread that sets the destination.
        /// </summary>
        private readonly TaskCompletionSource<IDestination> destination = new(TaskCreationOptions.RunContinuationsAsynchronously);
        /// <summary>
        /// Counts the rows of the tables as the producer delivers them, not the rows after
        /// conversion.
        /// </summary>
        private ulong rows;
        /// <summary>
        /// Set only after the producer returns without error, so a failed or cancelled run never
        /// reports its count as final.
        /// </summary>
        private bool finished;

        public Task<IDestination> Destination => destination.Task;

        public void SetDestination(IDestination dest) => destination.TrySetResult(dest);

        public void SetError(Exception exception) => destination.TrySetException(exception);

        public bool TryGetRows(out ulong rowsCount)
        {
            // The count so far is handed out in every case; the return value tells whether it is
            // final.
            rowsCount = rows;
            return finished;
        }

        internal void Write<TEnv>(ExtractionRunContext<TEnv> run, IDestination d, IResultTable table)
            where TEnv : ICryptoProvider, IConnectionProvider, ILegacySourcePasswordsSupport, IUserContextProvider, ICacheProvider, IExtractionProvider, IFeatureFlags
        {
            d.WriteResultTable(run.Conversion.Convert(table));
            // Two incoming tables of 500 and 120 rows give 620.
            rows += (ulong)table.RowsCount;
        }

        internal void Finish() => finished = true;

        public ValueTask DisposeAsync()
        {
            // If no destination was ever set, the background task's wait now ends in cancellation
            // instead of waiting forever; after a result or an error this call changes nothing.
            destination.TrySetCanceled();
            return ValueTask.CompletedTask;
        }
    }

    private static IWriteToDestination Start<TEnv>(ExtractionRunContext<TEnv> run, Func<Runner, IDestination, Task> produce,
        IExtractor? extractor, IR3Connection? connection, ExclusiveWriteCacheHandle? cacheHandle, CancellationToken cancellationToken)
        where TEnv : ICryptoProvider, IConnectionProvider, ILegacySourcePasswordsSupport, IUserContextProvider, ICacheProvider, IExtractionProvider, IFeatureFlags
    {
        var runner = new Runner();
        // The token only keeps the task from starting if it is already cancelled; stopping later
        // depends on the producer checking the token.
        var task = Task.Run(async () =>
        {
            var destination = await runner.Destination;
            // The destination learns the converted columns before any table arrives.
            destination.PrepareForResults(run.Conversion.GetConvertedColumns().ToList());
            await produce(runner, destination);
            // Skipped when the destination, the preparation or the producer throws, so TryGetRows
            // keeps returning false.
            runner.Finish();
        }, cancellationToken);
        return new ExtractionHandle<Runner>(runner, task, run.BuildDestination, run.Logger, run.ExtractionName,
            extractor, connection, cacheHandle, cancellationToken);
    }

    private static async Task<IWriteToDestination> StartExtractorAsync<TEnv>(ExtractionRunContext<TEnv> run,
        ExclusiveWriteCacheHandle? cacheHandle, CancellationToken cancellationToken)
        where TEnv : ICryptoProvider, IConnectionProvider, ILegacySourcePasswordsSupport, IUserContextProvider, ICacheProvider, IExtractionProvider, IFeatureFlags
    {
        // Every live path, preview included, needs an RFC definition; any other definition fails
        // here, before a connection is opened.
        if (run.Definition is not IRfcExtractionDefinition definition)
        {
            throw new InvalidOperationException("Expected IRfcExtractionDefinition");
        }

        // The connection opens before the handle exists, so connection errors come from this call
        // and not from the background task.
        var connection = await run.OpenConnectionAsync(cancellationToken);
        var extractor = definition.NewExtractor(connection);
        // Usage collection is best effort, as on the parameter-output path.
        try
        {
            // Any exception from collecting usage data is swallowed, so the extraction still
            // starts.
            run.CollectSapUsageData(connection);
        }
        catch (Exception)
        {
        }

        return Start(run, (runner, destination) =>
        {
            // The extractor runs synchronously inside the background task and calls back once per
            // result table.
            extractor.Run(table =>
            {
                if (cacheHandle is not null)
                {
                    // One cache write at a time; the entry stores the unconverted rows.
                    cacheHandle.CurrentWriteOp.Wait(cancellationToken);
                    // The cache insert for a table starts before that same table is converted and
                    // written below, so the cache and the destination receive tables in the same
                    // order.
                    cacheHandle.BeginInsertTable(table, run.Conversion.UnconvertedColumns, cancellationToken);
                }

                runner.Write(run, destination, table);
            }, run.Logger, cancellationToken);
            // All work is done by the time Run returns, so the producer reports completion at
            // once.
            return Task.CompletedTask;
        }, extractor, connection, cacheHandle, cancellationToken);
    }

    public static Task<IWriteToDestination> StartNoCacheAsync<TEnv>(ExtractionRunContext<TEnv> run, CancellationToken cancellationToken)
        where TEnv : ICryptoProvider, IConnectionProvider, ILegacySourcePasswordsSupport, IUserContextProvider, ICacheProvider, IExtractionProvider, IFeatureFlags
        => StartExtractorAsync(run, null, cancellationToken);

    /// <summary>
    /// The caller holds the exclusive write handle, and each table is also inserted into that cache
    /// entry.
    /// </summary>
    public static Task<IWriteToDestination> StartAndCacheAsync<TEnv>(ExtractionRunContext<TEnv> run, ExclusiveWriteCacheHandle cacheHandle, CancellationToken cancellationToken)
        where TEnv : ICryptoProvider, IConnectionProvider, ILegacySourcePasswordsSupport, IUserContextProvider, ICacheProvider, IExtractionProvider, IFeatureFlags
        => StartExtractorAsync(run, cacheHandle, cancellationToken);

    /// <summary>
    /// A table extraction reads at most the preview row count.
    /// </summary>
    public static Task<IWriteToDestination> StartPreviewWithRealDataAsync<TEnv>(ExtractionRunContext<TEnv> run, CancellationToken cancellationToken)
        where TEnv : ICryptoProvider, IConnectionProvider, ILegacySourcePasswordsSupport, IUserContextProvider, ICacheProvider, IExtractionProvider, IFeatureFlags
    {
        // A RowLimit of 0 means no limit, so it is capped as well: with a preview count of 100, a
        // limit of 0 or 500 becomes 100 and a limit of 20 stays. The definition is changed in
        // place, and other definition types are not limited here.
        if (run.Definition is TableExtractionDefinition table && (table.RowLimit == 0 || table.RowLimit > run.PreviewRowCount))
        {
            table.RowLimit = run.PreviewRowCount;
        }

        // Previews never read from or write to the cache.
        return StartExtractorAsync(run, null, cancellationToken);
    }

    public static Task<IWriteToDestination> StartPreviewWithDummyData<TEnv>(ExtractionRunContext<TEnv> run, int rowCount, CancellationToken cancellationToken)
        where TEnv : ICryptoProvider, IConnectionProvider, ILegacySourcePasswordsSupport, IUserContextProvider, ICacheProvider, IExtractionProvider, IFeatureFlags
        => Task.FromResult(Start(run, (runner, destination) =>
        {
            // No connection or extractor is used: one synthetic table of rowCount rows, built on
            // the unconverted columns, goes through the same conversion as real data.
            runner.Write(run, destination, new DummyDataTable(run.Conversion.UnconvertedColumns, rowCount));
            return Task.CompletedTask;
        }, null, null, null, cancellationToken));

    public static Task<IWriteToDestination> StartFromCacheAsync<TEnv>(ExtractionRunContext<TEnv> run, SharedCacheHandle cacheHandle, CancellationToken cancellationToken)
        where TEnv : ICryptoProvider, IConnectionProvider, ILegacySourcePasswordsSupport, IUserContextProvider, ICacheProvider, IExtractionProvider, IFeatureFlags
        => Task.FromResult(Start(run, async (runner, destination) =>
        {
            // The handle is disposed once all parts are written, or when loading or writing fails.
            using (cacheHandle)
            {
                await cacheHandle.LoadAsync();
                // Parts are requested in the unconverted layout the cache stores and awaited one
                // by one, so tables reach the destination in stored order and are converted here
                // just as live tables are.
                foreach (var part in cacheHandle.GetParts(run.Conversion.UnconvertedColumns.ToArray(), cancellationToken))
                {
                    runner.Write(run, destination, await part);
                }
            }
        }, null, null, null, cancellationToken));
}
