/*
 * Keeps one JSON-serialized object in a single fixed file, serializing on write and filling the
 * caller's instance in place on read.
 */
using Wellano.Json;
using Wellano.Logging;

namespace Wellano.Persistence.Stores;

public sealed class SingleJsonStore<T> : SingleTextStore, IStore<T> where T : IJsonSerializable
{
    public SingleJsonStore(in ILog logger, in string singlePath) : base(in logger, in singlePath)
    {
    }

    protected override string LogSource => "SingleJsonStore";

    public Task PutAsync(FileMode fileMode, T instance, CancellationToken cancellationToken)
    {
        return PutAllTextAsync(fileMode, JsonWriter.ToJson(instance), cancellationToken);
    }

    public async Task GetAsync(T instance, CancellationToken cancellationToken)
    {
        var json = instance;
        var jsonText = await GetAllTextAsync(cancellationToken);
        JsonReader.ReadJson(json, jsonText);
    }

    public async Task<bool> TryGetAsync(T instance, CancellationToken cancellationToken)
    {
        var text = await this.TryGetAllTextAsync(cancellationToken);
        // Empty or null text yields false without parsing, so the instance keeps its prior values.
        if (string.IsNullOrEmpty(text)) return false;
        JsonReader.ReadJson(instance, text);
        return true;
    }

    public async Task GetOrCreateAsync(T instance, CancellationToken cancellationToken)
    {
        // The instance's current values are serialized first and become the file's content if the
        // file does not exist yet. In either case the instance is then refilled from the file.
        var createBackup = JsonWriter.ToJson(instance);
        var jsonText = await GetOrCreateAllTextAsync(createBackup, cancellationToken);
        JsonReader.ReadJson(instance, jsonText);
    }
}
