/*
 * Login-timeout error reported with status 440. HttpStatusCode has no named member for 440, so the
 * number is cast to the enum.
 */
using System.Net;
using UiPath.ProcessMining.Core.ExceptionHandling;

namespace UiPath.ProcessMining.Core.Model.Exceptions;

[StatusCode((HttpStatusCode)440 /*LoginTimeout*/)]
public class IdentityClientUserLoginTimeoutException : CustomException
{
    public IdentityClientUserLoginTimeoutException() : base(ErrorMessageKeys.IdentityClientUserLoginTimeout, Array.Empty<(string, string)>())
    {
    }
}
