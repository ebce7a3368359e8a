/*
 * Bad Request (400) error using the job-status-not-found message key; the caller's text is kept
 * under errorDetails, and null becomes an empty string.
 */
using System.Net;
using UiPath.ProcessMining.Core.ExceptionHandling;

namespace UiPath.ProcessMining.Core.Model.Exceptions;

[StatusCode(HttpStatusCode.BadRequest)]
public sealed class ExtractionJobStatusException : CustomException
{
    public ExtractionJobStatusException(string errorDetails) :
        base(
            ErrorMessageKeys.ExtractionJobStatusNotFound,
            new Dictionary<string, string>()
            {
                ["errorDetails"] = errorDetails ?? string.Empty
            })
    {
    }
}
