using Azure.Storage.Blobs;

namespace OnpremDataExtractor.DataUpload;

/// <summary>
/// The blob container an extraction uploads to, set from the SAS URI its heartbeat carried.
/// </summary>
public interface IBlobAccessor
{
    void InitContainerClient(Uri containerSasUri);

    BlobClient GetBlobClient(string blobName);
}
