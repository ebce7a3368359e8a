/*
 * Keeps one blob container client built from a container SAS URI and hands out blob clients from
 * it. InitContainerClient must run before GetBlobClient, and calling it again replaces the
 * container.
 */
using Azure.Storage.Blobs;

namespace OnpremDataExtractor.DataUpload;

public class BlobAccessor : IBlobAccessor
{
    private BlobContainerClient? _containerClient;

    public void InitContainerClient(Uri containerSasUri)
    {
        _containerClient = new BlobContainerClient(containerSasUri);
    }

    /// <summary>
    /// Throws InvalidOperationException before InitContainerClient.
    /// </summary>
    public BlobClient GetBlobClient(string blobName)
        => (_containerClient ?? throw new InvalidOperationException("The blob container is not set")).GetBlobClient(blobName);
}
