/*
 * Dispatches each extraction mode to a matching static starter on TableExtractionRunner, passing
 * the run context, the token and any extra argument through unchanged. There are five modes: no
 * cache, preview with generated rows, preview with real data, replay through a shared cache
 * handle, and execution that writes through an exclusive cache handle. Each method simply awaits
 * the starter and returns its destination writer.
 */
using System.Threading;
using System.Threading.Tasks;
using Wellano.Logging;
using Wellano.Runtime.Core;
using Wellano.Runtime.TeltaRa;

namespace Wellano.Runtime.ResultTableExtraction;

/// <summary>
/// TEnv must implement all seven provider interfaces listed, so a single environment object
/// supplies every capability a run may use.
/// </summary>
public class ResultTableExecutor<TEnv> : IResultTableExecutor<TEnv> where TEnv: ICryptoProvider, IConnectionProvider, ILegacySourcePasswordsSupport, IUserContextProvider, Core.ICacheProvider, IExtractionProvider, IFeatureFlags {
	public async Task<IWriteToDestination> ExecuteNoCacheAsync(
		ExtractionRunContext<TEnv> run,
		CancellationToken cancellationToken
	) {
		return await TableExtractionRunner.StartNoCacheAsync(run, cancellationToken);
	}


	/// <summary>
	/// rowCount is forwarded as given, and the executor does not check it.
	/// </summary>
	public async Task<IWriteToDestination> ExecutePreviewWithDummyData(
		ExtractionRunContext<TEnv> run,
		int rowCount,
		CancellationToken cancellationToken
	) {
		return await TableExtractionRunner.StartPreviewWithDummyData(run, rowCount, cancellationToken);
	}

	public async Task<IWriteToDestination> ExecutePreviewWithRealDataAsync(
		ExtractionRunContext<TEnv> run,
		CancellationToken cancellationToken
	) {
		return await TableExtractionRunner.StartPreviewWithRealDataAsync(run, cancellationToken);
	}

	/// <summary>
	/// This method takes a shared handle, while ExecuteAndCacheAsync takes an exclusive write
	/// handle. The handle type alone separates reading from an existing cache and filling a new
	/// one.
	/// </summary>
	public async Task<IWriteToDestination> ExecuteFromCacheAsync(
		ExtractionRunContext<TEnv> run,
		ResultCache.SharedCacheHandle cacheHandle,
		CancellationToken cancellationToken
	) {
		return await TableExtractionRunner.StartFromCacheAsync(run, cacheHandle, cancellationToken);
	}

	
	public async Task<IWriteToDestination> ExecuteAndCacheAsync(
		ExtractionRunContext<TEnv> run,
		ResultCache.ExclusiveWriteCacheHandle cacheHandle,
		CancellationToken cancellationToken
	) {
		return await TableExtractionRunner.StartAndCacheAsync(run, cacheHandle, cancellationToken);
	}
}
