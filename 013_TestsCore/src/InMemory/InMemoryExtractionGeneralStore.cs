/*
 * Extraction store for tests whose working behaviour is name listing: the constructor takes a list
 * from the test and keeps it, and both listing methods copy it out on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading.Tasks;
using Wellano.Persistence;
using Wellano.Persistence.Core;
using System.Threading;
using Wellano.Persistence.Stores;

namespace Tests.Core.InMemory;

public class InMemoryExtractionGeneralStore : IExtractionGeneralStore
{
    public List<ValidPath> Items { get; }

    /// <summary>
    /// Stores the caller's list itself, so names a test adds or removes after construction show up
    /// in later listings; a null list only fails once a listing method calls ToList.
    /// </summary>
    public InMemoryExtractionGeneralStore(List<ValidPath> items) => Items = items;

    #region IStore

    public Task PutAllTextAsync(ValidPathBase path, FileMode fileMode, string text, CancellationToken cancellationToken) => throw new NotImplementedException();
    public Task<string> GetAllTextAsync(ValidPathBase path, CancellationToken cancellationToken) => throw new NotImplementedException();
    public Task<string?> TryGetAllTextAsync(ValidPathBase path, CancellationToken cancellationToken) => throw new NotImplementedException();

    #endregion

    #region INamedStore<ValidPath, Extraction>

    // IReadOnlyNamedStore

    public Task PutAllTextAsync(ValidPath path, FileMode fileMode, string text, CancellationToken cancellationToken) => throw new NotImplementedException();
    public Task<string> GetAllTextAsync(ValidPath path, CancellationToken cancellationToken) => throw new NotImplementedException();
    public Task<string?> TryGetAllTextAsync(ValidPath path, CancellationToken cancellationToken) => throw new NotImplementedException();
    /// <summary>
    /// ToList hands out a snapshot: with Items holding two names, a caller that keeps the result
    /// still sees two entries even if the test then clears Items.
    /// </summary>
    public IEnumerable<ValidPath> ListNames() => Items.ToList();
    /// <summary>
    /// Returns the same flat snapshot as ListNames, since the list has no nesting.
    /// </summary>
    public IEnumerable<ValidPath> ListNamesRecursive() => Items.ToList();

    // INamedStore

    public Task PutAsync(ValidPath path, FileMode fileMode, Extraction instance, CancellationToken cancellationToken) => throw new NotImplementedException();
    public Task GetAsync(ValidPath path, Extraction instance, CancellationToken cancellationToken) => throw new NotImplementedException();
    public Task<bool> TryGetAsync(ValidPath path, Extraction instance, CancellationToken cancellationToken) => throw new NotImplementedException();
    public Task DeleteAsync(ValidPath path, CancellationToken cancellationToken) => throw new NotImplementedException();

    #endregion

}
