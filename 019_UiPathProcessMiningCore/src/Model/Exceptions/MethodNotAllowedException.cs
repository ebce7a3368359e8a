/*
 * Method Not Allowed (405) error that can be built three ways: from a bare message key, from an
 * app id under the operation-not-allowed key, or from a key with caller-supplied details.
 */
using UiPath.ProcessMining.Core.ExceptionHandling;
using System.Net;
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Model.Exceptions;

[StatusCode(HttpStatusCode.MethodNotAllowed)]
public class MethodNotAllowedException : CustomException
{
    public MethodNotAllowedException(ErrorMessageKeys errorMessageKey) : base(errorMessageKey, Array.Empty<(string, string)>())
    {
    }

    public MethodNotAllowedException(AppId appId) :
        base(
            ErrorMessageKeys.ApplicationOperationNotAllowed,
            new Dictionary<string, string>()
            {
                ["id"] = appId.ToString()
            })
    {
    }
    /// <summary>
    /// The caller's dictionary goes straight to the base constructor, so its keys become the detail
    /// names.
    /// </summary>
    public MethodNotAllowedException(ErrorMessageKeys errorMessageKey, Dictionary<string, string> errorDetails) : base(errorMessageKey, errorDetails)
    {
    }
}
