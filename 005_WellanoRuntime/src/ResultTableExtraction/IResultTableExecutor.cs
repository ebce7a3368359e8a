/*
 * Runs a result-table extraction in an environment that must supply crypto, connections, legacy
 * passwords, user context, cache, extractions and feature flags. The modes are a run without
 * cache, previews with a given number of dummy rows or with real data, a read through a shared
 * cache handle, and a run that fills an exclusive write handle. Each mode yields an
 * IWriteToDestination.
 */
using System.Threading;
using System.Threading.Tasks;
using Wellano.Runtime.Core;
using Wellano.Runtime.ResultCache;
using Wellano.Runtime.TeltaRa;

namespace Wellano.Runtime.ResultTableExtraction;


public interface IResultTableExecutor<TEnv> where TEnv : ICryptoProvider, IConnectionProvider, ILegacySourcePasswordsSupport, IUserContextProvider,
    ICacheProvider, IExtractionProvider, IFeatureFlags
{
    Task<IWriteToDestination> ExecuteNoCacheAsync(ExtractionRunContext<TEnv> run, CancellationToken cancellationToken);

    Task<IWriteToDestination> ExecutePreviewWithDummyData(ExtractionRunContext<TEnv> run, int rowCount, CancellationToken cancellationToken);
    Task<IWriteToDestination> ExecutePreviewWithRealDataAsync(ExtractionRunContext<TEnv> run, CancellationToken cancellationToken);

    Task<IWriteToDestination> ExecuteFromCacheAsync(ExtractionRunContext<TEnv> run, SharedCacheHandle cacheHandle, CancellationToken cancellationToken);

    Task<IWriteToDestination> ExecuteAndCacheAsync(ExtractionRunContext<TEnv> run, ExclusiveWriteCacheHandle cacheHandle, CancellationToken cancellationToken);
}
