using System.Net;
using System.Reflection;

namespace UiPath.ProcessMining.Core.ExceptionHandling;

/// <summary>
/// Gives the HTTP status a CustomException subclass answers with.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = true)]
public sealed class StatusCodeAttribute(HttpStatusCode statusCode) : Attribute
{
    public HttpStatusCode StatusCode { get; } = statusCode;
}

/// <summary>
/// An error with a message key and the values its text needs. Its HTTP status comes from the
/// StatusCode attribute on the class (or a base class); without one it is 500.
/// </summary>
public class CustomException : Exception
{
    public CustomException(ErrorMessageKeys errorMessageKey, Dictionary<string, string> errorDetails)
        : this(errorMessageKey, null, errorDetails)
    {
    }

    public CustomException(ErrorMessageKeys errorMessageKey, params (string Key, string Value)[] errorDetails)
        : this(errorMessageKey, null, errorDetails)
    {
    }

    public CustomException(ErrorMessageKeys errorMessageKey, Exception? innerException, params (string Key, string Value)[] errorDetails)
        : this(errorMessageKey, innerException, errorDetails.ToDictionary(kv => kv.Key, kv => kv.Value))
    {
    }

    public CustomException(ErrorMessageKeys errorMessageKey, Exception? innerException, Dictionary<string, string> errorDetails)
        : base(errorMessageKey.ToString(), innerException)
    {
        ErrorMessageKey = errorMessageKey;
        ErrorDetails = errorDetails;
    }

    public ErrorMessageKeys ErrorMessageKey { get; }

    public Dictionary<string, string> ErrorDetails { get; }

    public HttpStatusCode StatusCode =>
        GetType().GetCustomAttribute<StatusCodeAttribute>(true)?.StatusCode ?? HttpStatusCode.InternalServerError;
}
