/*
 * Implements the storage-provider contract for Amazon S3 by refusing every operation. Each of the
 * four methods throws NotImplementedException with the same message.
 */
namespace UiPath.ProcessMining.Core.Services.IntegratedExtractors;

using System.Threading.Tasks;
using Apps;
using System.Threading;
using Storage;
using System;

public class CDataAmazonStorageProvider : ICDataStorageProvider
{
    /// <summary>
    /// These methods are not async, so the exception is thrown when the call is made, before any
    /// Task exists to await.
    /// </summary>
    public Task EnsureContainerExistsAsync(string partition, CancellationToken cancellationToken)
    => throw new NotImplementedException("Amazon S3 not supported by Integrated Extractors");

    public SasUriInfo GetSasUriInfo(string partition, string blob, Permissions[] permissions, TimeSpan timespan)
    => throw new NotImplementedException("Amazon S3 not supported by Integrated Extractors");

    public Task<DataResponse> GetDataFromBlobStorageAsync(string partition, string blobName, CancellationToken cancellationToken)
    => throw new NotImplementedException("Amazon S3 not supported by Integrated Extractors");

    public Task<bool> DeleteAllFromContainerAsync(string partition, CancellationToken cancellationToken)
    => throw new NotImplementedException("Amazon S3 not supported by Integrated Extractors");
}
