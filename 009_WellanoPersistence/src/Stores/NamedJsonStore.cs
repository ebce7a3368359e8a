/*
 * Maps a name of type TPath to a file through the path mapping and stores one JSON-serialized
 * object per file. Writes serialize the object to text for the text store. Reads load the whole
 * file and fill the caller's existing instance in place instead of creating a new one.
 */
using Wellano.Json;
using Wellano.Logging;
using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings;

namespace Wellano.Persistence.Stores;

public class NamedJsonStore<TPath, T> : NamedTextStore<TPath>, INamedStore<TPath, T>
    where T : IJsonSerializable
    where TPath : ValidPathBase, new()
{
    public NamedJsonStore(in ILog logger, in PathMapping<TPath> pathMapping)
        : base(in logger, in pathMapping)
    {
    }

    protected override string LogSource => "NamedJsonStore";

    public Task PutAsync(TPath path, FileMode fileMode, T instance, CancellationToken cancellationToken)
    {
        return PutAllTextAsync(path, fileMode, JsonWriter.ToJson(instance), cancellationToken);
    }

    public async Task GetAsync(TPath path, T instance, CancellationToken cancellationToken)
    {
        var json = instance;
        var jsonText = await GetAllTextAsync(path, cancellationToken);
        JsonReader.ReadJson(json, jsonText);
    }

    public Task<bool> TryGetAsync(string path, T instance, CancellationToken cancellationToken)
    {
        // The string name is converted to TPath through ValidPathBase.NewName before the lookup.
        return TryGetAsync(ValidPathBase.NewName<TPath>(path), instance, cancellationToken);
    }

    public async Task<bool> TryGetAsync(TPath path, T instance, CancellationToken cancellationToken)
    {
        var text = await this.TryGetAllTextAsync(path, cancellationToken);
        // Empty or null text returns false without parsing, leaving the instance untouched.
        if (string.IsNullOrEmpty(text)) return false;
        JsonReader.ReadJson(instance, text);
        return true;
    }

    public Task DeleteAsync(TPath path, CancellationToken cancellationToken)
    {
        // Deletion runs synchronously through the path mapping, and the returned task is already
        // complete.
        this.PathMapping.Delete(path);
        return Task.CompletedTask;
    }
}
