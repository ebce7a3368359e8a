namespace UiPath.ProcessMining.Storage;

/// <summary>
/// A blob found in a partition: its full name there.
/// </summary>
public record BlobInfo(string Name);

/// <summary>
/// Blob operations of the storage account that holds the process apps' files.
/// </summary>
public interface IBlobStorageAccountHelper
{
    Task UploadDataToBlobStorageAsync(Stream data, long length, BlobLocation location, CancellationToken cancellationToken = default);

    /// <summary>
    /// The blobs of the location's partition whose names start with its path.
    /// </summary>
    Task<IEnumerable<BlobInfo>> ListPartitionContents(BlobLocation location, CancellationToken cancellationToken);

    Task DeleteBlobAsync(string blobName, string partition, CancellationToken cancellationToken);

    Task CopyBlobAsync(BlobLocation source, BlobLocation destination, CancellationToken cancellationToken);
}
