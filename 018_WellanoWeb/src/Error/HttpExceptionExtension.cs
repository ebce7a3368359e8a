/*
 * Maps any exception to an HttpException by pattern matching: wrapper exceptions are unwrapped
 * recursively, an existing HttpException passes through, missing directories, files and items
 * become 404, and the rest become 500.
 */
using System;
using System.IO;
using System.Net.Sockets;
using Wellano.Persistence.Error;
using Wellano.Runtime;

namespace Wellano.Web.Error;

/// <summary>
///     Extensions for Http exceptions.
/// </summary>
public static class HttpExceptionExtension
{
    /// <summary>
    ///     Turns one Exception into HttpException.
    ///     The original error is kept as inner exception, unless it already is an HttpException.
    /// </summary>
    public static HttpException IntoHttpException(this Exception? e, string message)
    {
        // So we generate correct error messages.
        HttpException result;
        // The first matching case wins, and DirectoryNotFoundException and FileNotFoundException
        // derive from IOException, so the not-found cases must stay above the IOException case.
        switch (e)
        {
            // A HandledException without an inner exception skips this case and reaches default.
            case HandledException { InnerException: { } issue }:
                result = issue.IntoHttpException(message);
                break;
            // Unwraps only when the inner exception is not itself an AggregateException; an
            // aggregate wrapping another aggregate reaches default and becomes 500.
            case AggregateException { InnerException: { } innerException and not AggregateException } issue:
                result = innerException.IntoHttpException(message);
                break;
            case HttpException issue:
                result = issue;
                break;
            case DirectoryNotFoundException issue:
                result = HttpException.NotFound(message, issue);
                break;
            case FileNotFoundException issue:
                result = HttpException.NotFound(message, issue);
                break;
            // Unlike the two cases above, the exception's own message is used and the caller's
            // message is dropped.
            case NotFoundException issue:
                result = HttpException.NotFound(issue.Message, issue);
                break;
            // An IOException wrapping a SocketException skips this case and also becomes 500,
            // through default.
            case IOException { InnerException: not SocketException } issue:
                result = HttpException.InternalServerError(issue.Message, issue);
                break;
            default:
                result = HttpException.InternalServerError(e!.Message, e);
                break;
        }

        return result;
    }
}
