/*
 * Lets callers classify a response as 4xx or 5xx by passing its status code to the status-code
 * extensions.
 */
using System.Net.Http;

namespace UiPath.ProcessMining.Core.Utils.Http;

public static class HttpResponseMessageExtensions
{
    public static bool IsClientError(this HttpResponseMessage message) => message.StatusCode.IsClientError();
    public static bool IsServerError(this HttpResponseMessage message) => message.StatusCode.IsServerError();
}
