/*
 * Error for a failed blob storage upload, recording the caller's partition and blob names as the
 * partition and blob details, with no null substitution.
 */
using UiPath.ProcessMining.Core.ExceptionHandling;

namespace UiPath.ProcessMining.Core.Model.Exceptions;

public sealed class FailedToUploadDataToBlobStorageException : CustomException
{
    public FailedToUploadDataToBlobStorageException(string partition, string blob) : 
        base(
            ErrorMessageKeys.FailedToUploadDataToBlobStorage,
            new Dictionary<string, string>()
            {
                ["partition"] = partition,
                ["blob"] = blob
            })
    {
    }
}
