namespace UiPath.ProcessMining.Storage;

/// <summary>
/// A blob: its partition (container) and its path inside it.
/// </summary>
public record BlobLocation(string Partition, string Path);

/// <summary>
/// Rights a shared access signature grants.
/// </summary>
public enum Permissions
{
    Read,
    Write,
    List,
    Delete,
}

/// <summary>
/// Content of a blob read from storage.
/// </summary>
public record DataResponse(Stream Content, string ContentType);
