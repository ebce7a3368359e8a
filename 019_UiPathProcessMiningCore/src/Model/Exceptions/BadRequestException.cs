/*
 * Exceptions that the StatusCode attribute maps to HTTP 400. Every constructor passes a message
 * key and details on to CustomException.
 */
using System.Net;
using UiPath.ProcessMining.Core.ExceptionHandling;

namespace UiPath.ProcessMining.Core.Model.Exceptions;

[StatusCode(HttpStatusCode.BadRequest)]
public class BadRequestException : CustomException
{
    /// <summary>
    /// Dictionary form, for details already collected as key-value pairs.
    /// </summary>
    public BadRequestException(ErrorMessageKeys errorMessageKey, Dictionary<string, string> errorDetails)
        : base(errorMessageKey, errorDetails)
    {
    }

    /// <summary>
    /// Details are given inline as pairs, such as ("appId", id). Zero pairs are allowed, as
    /// SetOfRulesHasAssignmentsException shows.
    /// </summary>
    public BadRequestException(ErrorMessageKeys errorMessageKey, params (string Key, string Value)[] errorDetails)
        : base(errorMessageKey, errorDetails)
    {
    }

    /// <summary>
    /// Keeps the cause as the inner exception. CustomException takes it before the details, the
    /// reverse of the order used here.
    /// </summary>
    public BadRequestException(ErrorMessageKeys errorMessageKey, Dictionary<string, string> errorDetails, Exception innerException)
        : base(errorMessageKey, innerException, errorDetails)
    {
    }
}

/// <summary>
/// A process app's model (its tables, fields or processes) does not hold what the request names.
/// </summary>
public class BadProcessAppModelException : BadRequestException
{
    public BadProcessAppModelException(ErrorMessageKeys errorMessageKey, Dictionary<string, string> errorDetails)
        : base(errorMessageKey, errorDetails)
    {
    }

    /// <summary>
    /// Same pair form as BadRequestException, for lookups in a process app's model.
    /// </summary>
    public BadProcessAppModelException(ErrorMessageKeys errorMessageKey, params (string Key, string Value)[] errorDetails)
        : base(errorMessageKey, errorDetails)
    {
    }
}
