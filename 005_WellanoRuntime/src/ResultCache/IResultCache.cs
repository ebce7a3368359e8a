/*
 * Hands out a CacheHandle for a named result and run start time, logging to the run's logger.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Logging;

namespace Wellano.Runtime.ResultCache;

public interface IResultCache
{
    Task<CacheHandle> GetOrCreateAsync(string name, DateTime startedAt, ILog runLogger,
        CancellationToken cancellationToken);
}
