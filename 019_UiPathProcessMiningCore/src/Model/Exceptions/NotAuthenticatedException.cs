/*
 * Unauthorized (401) error for an unauthenticated request, with a fixed message key and no
 * details.
 */
using System.Net;
using UiPath.ProcessMining.Core.ExceptionHandling;


namespace UiPath.ProcessMining.Core.Model.Exceptions;

[StatusCode(HttpStatusCode.Unauthorized)]
public sealed class NotAuthenticatedException : CustomException
{
    public NotAuthenticatedException() : base(ErrorMessageKeys.NotAuthenticated, Array.Empty<(string, string)>())
    {
    }
}
