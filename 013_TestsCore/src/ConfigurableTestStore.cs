using System.IO;
using Wellano.Json;
using Wellano.Persistence.Core;
using Wellano.Persistence.Stores;

namespace Tests.Core;

/// <summary>
/// In-memory named store for tests: each name starts with a loader that fills a read instance;
/// what is put is kept as JSON text and read back from it.
/// </summary>
public class ConfigurableTestStore<T> : INamedStore<ValidPath, T> where T : IJsonSerializable
{
    private readonly Dictionary<ValidPath, Action<T>?> loaders = new();
    private readonly Dictionary<ValidPath, string> texts = new();

    public ConfigurableTestStore(IEnumerable<(ValidPath Name, Action<T>? Loader)> items)
    {
        foreach (var (name, loader) in items)
            loaders[name] = loader;
    }

    public Task PutAsync(ValidPath path, FileMode fileMode, T instance, CancellationToken cancellationToken)
        => PutAllTextAsync(path, fileMode, JsonWriter.ToJson(instance), cancellationToken);

    public async Task GetAsync(ValidPath path, T instance, CancellationToken cancellationToken)
    {
        if (!await TryGetAsync(path, instance, cancellationToken))
            throw new FileNotFoundException($"No entry `{path.ToStringPath()}`.");
    }

    public Task<bool> TryGetAsync(ValidPath path, T instance, CancellationToken cancellationToken)
    {
        if (texts.TryGetValue(path, out var text))
            JsonReader.ReadJson(instance, text);
        else if (loaders.TryGetValue(path, out var loader))
            loader?.Invoke(instance);
        else
            return Task.FromResult(false);
        return Task.FromResult(true);
    }

    public Task PutAllTextAsync(ValidPath path, FileMode fileMode, string text, CancellationToken cancellationToken)
    {
        var exists = Contains(path);
        if (fileMode == FileMode.CreateNew && exists)
            throw new IOException($"Entry `{path.ToStringPath()}` exists.");
        if (fileMode is FileMode.Open or FileMode.Truncate && !exists)
            throw new FileNotFoundException($"No entry `{path.ToStringPath()}`.");
        texts[path] = text;
        return Task.CompletedTask;
    }

    public Task<string> GetAllTextAsync(ValidPath path, CancellationToken cancellationToken)
        => Contains(path) ? TryGetAllTextAsync(path, cancellationToken) : throw new FileNotFoundException($"No entry `{path.ToStringPath()}`.");

    /// <summary>
    /// A name known only by its loader reads as the JSON of an instance the loader would give,
    /// which needs a parameterless T; an unknown name reads as an empty string.
    /// </summary>
    public Task<string> TryGetAllTextAsync(ValidPath path, CancellationToken cancellationToken)
    {
        if (texts.TryGetValue(path, out var text))
            return Task.FromResult(text);
        if (!loaders.TryGetValue(path, out var loader))
            return Task.FromResult(string.Empty);
        var instance = Activator.CreateInstance<T>();
        loader?.Invoke(instance);
        return Task.FromResult(JsonWriter.ToJson(instance));
    }

    public IEnumerable<ValidPath> ListNames() => loaders.Keys.Union(texts.Keys).ToArray();

    public IEnumerable<ValidPath> ListNamesRecursive() => ListNames();

    public Task DeleteAsync(ValidPath path, CancellationToken cancellationToken)
    {
        loaders.Remove(path);
        texts.Remove(path);
        return Task.CompletedTask;
    }

    private bool Contains(ValidPath path) => texts.ContainsKey(path) || loaders.ContainsKey(path);
}
