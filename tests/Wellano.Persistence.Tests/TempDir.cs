namespace Wellano.Persistence.Tests;

/// <summary>A folder under the temp path, deleted after the test.</summary>
public sealed class TempDir : IDisposable
{
    public string Path { get; } = Directory.CreateTempSubdirectory("wp-").FullName;

    public void Dispose() => Directory.Delete(Path, recursive: true);
}
