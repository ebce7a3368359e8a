/*
 * Test double that lets a test decide which names a directory mapping reports: it exposes a
 * settable list and answers both listing calls from it, ignoring the logger.
 */
using System;
using System.Collections.Generic;
using Wellano.Logging;
using Wellano.Persistence;
using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings;

namespace Tests.Core.InMemory;

public class InMemoryDirectoryPathMapping : IDirectoryPathMapping
{
    public string BaseDirectory => throw new NotImplementedException();

    /// <summary>
    /// Returned by reference, not copied, so a test that changes this list after a listing call
    /// sees the change when it enumerates the result.
    /// </summary>
    public List<ValidPath> Items { get; set; } = [];

    public IEnumerable<ValidPath> GetAllNames(ILog logger) => Items;

    public IEnumerable<ValidPath> GetAllNamesRecursive(ILog logger) => Items;

    public string ToPath(ValidPathBase path) => throw new NotImplementedException();

    public void Delete(ValidPath name) => throw new NotImplementedException();

    public void MoveEntity(ValidPath source, ValidPath target) => throw new NotImplementedException();

    public void MoveSubdirectory(ValidPath source, ValidPath target) => throw new NotImplementedException();

    public IEnumerable<ValidPath> GetBaseNames() => throw new NotImplementedException();
}
