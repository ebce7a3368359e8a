/*
 * Unprocessable Entity (422) error whose message key is chosen by the caller, with no detail
 * values attached.
 */
using System.Net;
using UiPath.ProcessMining.Core.ExceptionHandling;


namespace UiPath.ProcessMining.Core.Model.Exceptions;

[StatusCode(HttpStatusCode.UnprocessableEntity)]
public sealed class UnprocessableEntityException : CustomException
{
    public UnprocessableEntityException(ErrorMessageKeys errorCode) : base(errorCode, Array.Empty<(string, string)>())
    {
    }
}
