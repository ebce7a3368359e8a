/*
 * Exceptions that carry an HTTP status code, made only through static factories that each fix one
 * code; the private constructor passes the message and inner exception on to Exception.
 */
using System;
using System.Net;

namespace Wellano.Web.Error;

public class HttpException : Exception
{
    public HttpStatusCode StatusCode { get; private set; }

    /// <summary>
    /// Set only through WithDoNotClose, which only BadRequest and InternalServerError call; every
    /// other factory leaves it false.
    /// </summary>
    public bool DoNotClose { get; private set; } = false;

    private HttpException(HttpStatusCode statusCode, string content, Exception? inner) : base(content, inner)
    {
        this.StatusCode = statusCode;
    }

    /// <summary>
    /// content becomes Exception.Message, so the default gives an empty message.
    /// </summary>
    public static HttpException BadRequest(string content = "", Exception? inner = null, bool doNotClose = false) => New(HttpStatusCode.BadRequest, content, inner).WithDoNotClose(doNotClose);

    public static HttpException Unauthorized(string content = "", Exception? inner = null) => New(HttpStatusCode.Unauthorized, content, inner);

    public static HttpException Forbidden(string content = "", Exception? inner = null) => New(HttpStatusCode.Forbidden, content, inner);

    public static HttpException NotFound(string content = "", Exception? inner = null) => New(HttpStatusCode.NotFound, content, inner);

    public static HttpException MethodNotAllowed(string content = "", Exception? inner = null) => New(HttpStatusCode.MethodNotAllowed, content, inner);

    public static HttpException RequestTimeout(string content = "", Exception? inner = null) => New(HttpStatusCode.RequestTimeout, content, inner);

    public static HttpException InternalServerError(string content = "", Exception? inner = null, bool doNotClose = false) => New(HttpStatusCode.InternalServerError, content, inner).WithDoNotClose(doNotClose);

    public static HttpException NotImplemented(string content = "", Exception? inner = null) => New(HttpStatusCode.NotImplemented, content, inner);

    public static HttpException BadGateway(string content = "", Exception? inner = null) => New(HttpStatusCode.BadGateway, content, inner);

    public static HttpException RequestEntityTooLarge(string content = "", Exception? inner = null) => New(HttpStatusCode.RequestEntityTooLarge, content, inner);

    public static HttpException RequestUriTooLong(string content = "", Exception? inner = null) => New(HttpStatusCode.RequestUriTooLong, content, inner);

    /// <summary>
    /// Single construction point shared by every factory.
    /// </summary>
    private static HttpException New(HttpStatusCode statusCode, string message, Exception? inner) => new(statusCode, message, inner);

    /// <summary>
    /// Changes this instance and returns it, so a factory can chain it right after New; being
    /// private, the flag cannot be changed once the factory returns.
    /// </summary>
    private HttpException WithDoNotClose(bool doNotClose)
    {
        this.DoNotClose = doNotClose;
        return this;
    }
}
