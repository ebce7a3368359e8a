/*
 * Forbidden (403) error for a request that lacks permission, with a fixed message key and no
 * details.
 */
using System.Net;
using UiPath.ProcessMining.Core.ExceptionHandling;


namespace UiPath.ProcessMining.Core.Model.Exceptions;

[StatusCode(HttpStatusCode.Forbidden)]
public sealed class NotAuthorizedException : CustomException
{
    public NotAuthorizedException() : base(ErrorMessageKeys.NotAuthorized, Array.Empty<(string, string)>())
    {
    }
}
