/*
 * Implements IResultCache by forwarding each GetOrCreateAsync call, with its arguments unchanged,
 * to the delegate given at construction, so a test decides which handle comes back.
 */
using Wellano.Logging;
using Wellano.Runtime.ResultCache;

namespace Tests.Core.Cache;

public sealed class ConfigurableResultCache(
    Func<string, DateTime, ILog, CancellationToken, Task<CacheHandle>> getOrCreate) : IResultCache
{
    public Task<CacheHandle> GetOrCreateAsync(
        string name,
        DateTime startedAt,
        ILog runLogger,
        CancellationToken cancellationToken) =>
        getOrCreate(name, startedAt, runLogger, cancellationToken);
}
