/*
 * Classifies status codes by inclusive numeric ranges: 400–499 are client errors and 500–599 are
 * server errors.
 */
using System.Net;

namespace UiPath.ProcessMining.Core.Utils.Http;

public static class HttpStatusCodeExtensions
{
    public static bool IsClientError(this HttpStatusCode statusCode) => (int)statusCode >= 400 && (int)statusCode <= 499;
    public static bool IsServerError(this HttpStatusCode statusCode) => (int)statusCode >= 500 && (int)statusCode <= 599;
}
