/*
 * Error for a failed extraction call, recording the endpoint, the HTTP status code's enum name and
 * the response body as details.
 */
using UiPath.ProcessMining.Core.ExceptionHandling;
using System.Net;

namespace UiPath.ProcessMining.Core.Model.Exceptions;

public sealed class ExtractionOperationException : CustomException
{
    /// <summary>
    /// Only the response content is guarded against null. The status is shown by enum name, so 404
    /// appears as NotFound.
    /// </summary>
    public ExtractionOperationException(string endpoint, HttpStatusCode errorCode, string responseContent) :
        base(
            ErrorMessageKeys.ExtractionOperationFailed,
            new Dictionary<string, string>()
            {
                ["endpoint"] = endpoint,
                ["errorCode"] = errorCode.ToString(),
                ["errorDetails"] = responseContent ?? string.Empty,
            })
    {
    }
}
