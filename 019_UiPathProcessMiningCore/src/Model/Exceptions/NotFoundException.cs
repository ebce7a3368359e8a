/*
 * Not Found (404) base error whose details may be given as a dictionary, as key-value tuples, or
 * left out.
 */
using UiPath.ProcessMining.Core.ExceptionHandling;
using System.Net;

namespace UiPath.ProcessMining.Core.Model.Exceptions;

[StatusCode(HttpStatusCode.NotFound)]
public class NotFoundException : CustomException
{
    public NotFoundException(ErrorMessageKeys errorMessageKey, Dictionary<string, string> errorDetails) :
        base(errorMessageKey, errorDetails)
    {
    }

    /// <summary>
    /// The tuples are turned into a dictionary, so a repeated key makes ToDictionary throw
    /// ArgumentException before the exception is built.
    /// </summary>
    public NotFoundException(ErrorMessageKeys errorMessageKey, params (string Key, string Value)[] errorDetails) :
        this(errorMessageKey, errorDetails.ToDictionary(kv => kv.Key, kv => kv.Value))
    {
    }

    public NotFoundException(ErrorMessageKeys errorMessageKey)
        : base(errorMessageKey, Array.Empty<(string, string)>())
    {
    }
}
