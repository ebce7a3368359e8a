/*
 * Reads and writes whole-file text for names of type TPath. Each name is turned into a file path
 * by the path mapping, and the path is handed to the text and binary base classes. Listing names
 * is delegated to the mapping together with the store's logger.
 */
using Wellano.Logging;
using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings;

namespace Wellano.Persistence.Stores;

public class NamedTextStore<TPath> : TextStore, INamedTextStore<TPath>
    where TPath : ValidPathBase, new()
{
    public NamedTextStore(in ILog logger, in PathMapping<TPath> pathMapping)
        : base(in logger)
    {
        this.PathMapping = pathMapping;
    }

    public PathMapping<TPath> PathMapping { get; }

    protected override string LogSource => "NamedTextStore";

    public bool Exists(TPath path)
    {
        // Checks only for a file at the mapped path; a directory with that name reports false.
        return File.Exists(this.PathMapping.ToPath(path));
    }

    public Task PutAllTextAsync(TPath path, FileMode fileMode, string text, CancellationToken cancellationToken)
    {
        var pathstring = this.PathMapping.ToPath(path);
        return PutAllTextToPathAsync(in pathstring, in fileMode, in text, in cancellationToken);
    }

    public Task<string> GetAllTextAsync(TPath path, CancellationToken cancellationToken)
    {
        return GetAllTextAsync(GetChunksFromPathAsync(this.PathMapping.ToPath(path), cancellationToken));
    }

    public Task<string> TryGetAllTextAsync(TPath path, CancellationToken cancellationToken)
    {
        return GetAllTextAsync(TryGetChunksFromPathAsync(this.PathMapping.ToPath(path), cancellationToken));
    }

    public IEnumerable<TPath> ListNames()
    {
        return this.PathMapping.GetAllNames(this.Logger);
    }

    public IEnumerable<TPath> ListNamesRecursive()
    {
        return this.PathMapping.GetAllNamesRecursive(this.Logger);
    }
}
