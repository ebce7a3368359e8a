/*
 * Converts a stored usage snapshot into the upload form by passing on its creation time, general
 * statistics and runs, dropping the version.
 */
using Wellano.Common;
using Wellano.Common.VersionHistory;
namespace Wellano.UsageData
{
    static class UsageTransferObjectExtensions
    {
        public static UsageUploadObject Into(this UsageStorageObject storageObject)
        {
            return new UsageUploadObject(
                storageObject.CreatedAt,
                storageObject.General,
                storageObject.Runs);
        }
    }
}
