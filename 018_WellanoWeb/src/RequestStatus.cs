/*
 * Pairs an HTTP status code with an optional HttpException. A status built from an exception takes
 * that exception's code.
 */
using System;
using System.Net;
using Wellano.Web.Error;

namespace Wellano.Web;

public readonly struct RequestStatus
{
	public HttpStatusCode StatusCode { get; }

	public HttpException? Exception { get; }

	public RequestStatus(HttpStatusCode statusCode)
	{
		StatusCode = statusCode;
		Exception = null;
	}

	private RequestStatus(HttpException exception)
	{
		StatusCode = exception.StatusCode;
		Exception = exception;
	}

	public static RequestStatus FromException(Exception ex) =>
		new(ex.IntoHttpException("The request ran into an error."));

	public static RequestStatus FromStatusCode(HttpStatusCode statusCode) => new(statusCode);

	public bool IsSuccess()
	{
		var code = (int)StatusCode;
		// Example: 302 with no exception is a success; 404, or any code with an exception
		// attached, is not.
		return code is >= 100 and < 400 && Exception == null;
	}
}
