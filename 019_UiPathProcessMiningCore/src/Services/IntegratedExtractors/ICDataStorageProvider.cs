/*
 * Declares the per-partition storage operations extractors use: ensuring a container exists,
 * issuing SAS URI info, reading blob data and deleting a container's contents.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Storage;

namespace UiPath.ProcessMining.Core.Services.IntegratedExtractors
{
    public interface ICDataStorageProvider
    {
        Task EnsureContainerExistsAsync(string partition, CancellationToken cancellationToken);

        SasUriInfo GetSasUriInfo(string partition, string blob, Permissions[] permissions, TimeSpan timespan);

        /// <summary>
        /// Passes "/" as the blob name, so callers that give only a partition get SAS info for that
        /// path.
        /// </summary>
        public SasUriInfo GetSasUriInfo(string partition, Permissions[] permissions, TimeSpan timespan) =>
            GetSasUriInfo(partition, "/", permissions, timespan);

        Task<DataResponse> GetDataFromBlobStorageAsync(string partition, string blobName, CancellationToken cancellationToken);

        Task<bool> DeleteAllFromContainerAsync(string partition, CancellationToken cancellationToken);
    }
}
