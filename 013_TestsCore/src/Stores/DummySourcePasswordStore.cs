/*
 * Satisfies the named object-store and named text-store contracts for LegacySourcePassword values
 * keyed by ValidPath, with no storage behind them. The object put and get calls return an already
 * completed task. A caller awaiting them therefore continues synchronously, and the instance it
 * passed stays exactly as it was given.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Connections.Source;
using Wellano.Persistence.Stores;

namespace Tests.Core.Stores;

public class DummySourcePasswordStore : INamedStore<Wellano.Persistence.Core.ValidPath, LegacySourcePassword>,
    INamedTextStore<Wellano.Persistence.Core.ValidPath>,
    IReadOnlyNamedStore<Wellano.Persistence.Core.ValidPath, LegacySourcePassword>
{
    /// <summary>
    /// Ignores path, fileMode and instance alike, so nothing put here can be read back later, and
    /// no FileMode.CreateNew conflict is ever reported.
    /// </summary>
    public Task PutAsync(Wellano.Persistence.Core.ValidPath path, FileMode fileMode, LegacySourcePassword instance, CancellationToken cancellationToken)
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// Does not fill instance, so after the await the object still holds whatever values the caller
    /// set before the call.
    /// </summary>
    public Task GetAsync(Wellano.Persistence.Core.ValidPath path, LegacySourcePassword instance, CancellationToken cancellationToken)
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// Reports true for every path, including paths never put. Code that branches on a missing
    /// entry therefore always takes the found branch, while instance stays unchanged.
    /// </summary>
    public Task<bool> TryGetAsync(Wellano.Persistence.Core.ValidPath path, LegacySourcePassword instance, CancellationToken cancellationToken)
    {
        return Task.FromResult(true);
    }

    public Task PutAllTextAsync(Wellano.Persistence.Core.ValidPath path, FileMode fileMode, string text, CancellationToken cancellationToken)
    {
        throw new System.NotImplementedException();
    }

    public Task<string> GetAllTextAsync(Wellano.Persistence.Core.ValidPath path, CancellationToken cancellationToken)
    {
        throw new System.NotImplementedException();
    }

    public Task<string> TryGetAllTextAsync(Wellano.Persistence.Core.ValidPath path, CancellationToken cancellationToken)
    {
        throw new System.NotImplementedException();
    }

    public IEnumerable<Wellano.Persistence.Core.ValidPath> ListNames()
    {
        throw new System.NotImplementedException();
    }

    public IEnumerable<Wellano.Persistence.Core.ValidPath> ListNamesRecursive()
    {
        throw new System.NotImplementedException();
    }

    public Task DeleteAsync(Wellano.Persistence.Core.ValidPath path, CancellationToken cancellationToken)
    {
        throw new System.NotImplementedException();
    }
}
