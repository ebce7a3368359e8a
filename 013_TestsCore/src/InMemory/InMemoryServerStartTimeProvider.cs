/*
 * Start time provider for tests that returns whatever StartedAt holds, which is null until set.
 */
using Wellano.Persistence.Cleanup;

namespace Tests.Core.InMemory;

public class InMemoryServerStartTimeProvider : IServerStartTimeProvider
{
    public DateTime? StartedAt { get; set; }

    public DateTime? GetStartedAt() => StartedAt;
}
