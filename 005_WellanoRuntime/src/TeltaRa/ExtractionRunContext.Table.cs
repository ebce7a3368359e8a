using System.Threading;
using System.Threading.Tasks;
using ERPConnect;
using Wellano.Persistence.Monitoring;
using Wellano.Extractors.Metadata;
using Wellano.Runtime.ResultCache;

namespace Wellano.Runtime.TeltaRa
{
    /// <summary>
    /// The result-table half of the run context: picks preview, cache or a plain run and hands it
    /// to the runtime's result-table executor.
    /// </summary>
    public partial class ExtractionRunContext<TEnv>
    {
        internal int PreviewRowCount => job.Parameters.PreviewRowCount;

        private async Task<IWriteToDestination> StartResultTableExtractionAsync(CancellationToken cancellationToken)
        {
            var executor = runtime.ResultTableExecutor;
            if (job.Parameters.IsPreview)
            {
                return await executor.ExecutePreviewWithRealDataAsync(this, cancellationToken);
            }

            if (!job.UseCache(Definition))
            {
                return await executor.ExecuteNoCacheAsync(this, cancellationToken);
            }

            // Entries are kept per extraction, under its joined path segments.
            var cacheName = string.Join("", ExtractionName.GetSegmentIter());
            var handle = await env.ResultCache().GetOrCreateAsync(cacheName, Logger.Stats.Content.StartedAt, Logger, cancellationToken);
            return handle is SharedCacheHandle shared
                ? await executor.ExecuteFromCacheAsync(this, shared, cancellationToken)
                : await executor.ExecuteAndCacheAsync(this, (ExclusiveWriteCacheHandle)handle, cancellationToken);
        }

        /// <summary>
        /// Records which SAP system the run read from in the run statistics.
        /// </summary>
        internal void CollectSapUsageData(IR3Connection connection)
        {
            var r3 = connection as R3Connection;
            Logger.SetSapUsageData(new SapStatistics(1, SapDeploymentModel.Unknown, r3?.SID ?? string.Empty,
                r3?.Host ?? string.Empty, connection.PartnerRelease));
        }
    }
}
