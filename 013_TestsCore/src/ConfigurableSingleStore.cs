using System.IO;
using Wellano.Json;
using Wellano.Persistence.Core;
using Wellano.Persistence.Stores;

namespace Tests.Core;

/// <summary>
/// In-memory single store for tests: a read runs the loader until something is put; then it reads
/// back the JSON that was put.
/// </summary>
public class ConfigurableSingleStore<T>(Action<T> loader) : IStore<T> where T : IJsonSerializable
{
    private string? text;

    public Task PutAsync(FileMode fileMode, T instance, CancellationToken cancellationToken)
    {
        text = JsonWriter.ToJson(instance);
        return Task.CompletedTask;
    }

    public Task GetAsync(T instance, CancellationToken cancellationToken)
    {
        if (text is null)
            loader(instance);
        else
            JsonReader.ReadJson(instance, text);
        return Task.CompletedTask;
    }

    public async Task<bool> TryGetAsync(T instance, CancellationToken cancellationToken)
    {
        await GetAsync(instance, cancellationToken);
        return true;
    }

    public Task GetOrCreateAsync(T instance, CancellationToken cancellationToken) => GetAsync(instance, cancellationToken);
}

/// <summary>
/// Server logs held as text by name.
/// </summary>
public class ConfigurableLogStore(IEnumerable<(ValidLogPath Name, string Text)> logs) : INamedTextStore<ValidLogPath>
{
    private readonly Dictionary<ValidLogPath, string> logs = logs.ToDictionary(static l => l.Name, static l => l.Text);

    public Task PutAllTextAsync(ValidLogPath path, FileMode fileMode, string text, CancellationToken cancellationToken)
    {
        if (fileMode == FileMode.Append && this.logs.TryGetValue(path, out var old))
            text = old + text;
        this.logs[path] = text;
        return Task.CompletedTask;
    }

    public Task<string> GetAllTextAsync(ValidLogPath path, CancellationToken cancellationToken)
        => this.logs.TryGetValue(path, out var text) ? Task.FromResult(text) : throw new FileNotFoundException($"No log `{path.ToStringPath()}`.");

    public Task<string> TryGetAllTextAsync(ValidLogPath path, CancellationToken cancellationToken)
        => Task.FromResult(this.logs.GetValueOrDefault(path, string.Empty));

    public IEnumerable<ValidLogPath> ListNames() => this.logs.Keys.ToArray();

    public IEnumerable<ValidLogPath> ListNamesRecursive() => ListNames();
}
