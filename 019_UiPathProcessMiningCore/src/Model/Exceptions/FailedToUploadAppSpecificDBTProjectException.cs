/*
 * Error for a failed upload of an app's dbt project. The app id, converted with ToString, is its
 * only detail, stored under the id key.
 */
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Model.Exceptions;

public sealed class FailedToUploadAppSpecificDBTProjectException : CustomException
{
    public FailedToUploadAppSpecificDBTProjectException(AppId appId) :
        base(
            ErrorMessageKeys.FailedToUploadAppSpecificDbtProject,
            new Dictionary<string, string>()
            {
                ["id"] = appId.ToString()
            })
    {
    }
}
