/*
 * Bad Request (400) error for an invalid extraction configuration, with the caller's text stored
 * under errorDetails.
 */
using UiPath.ProcessMining.Core.ExceptionHandling;
using System.Net;

namespace UiPath.ProcessMining.Core.Model.Exceptions;

[StatusCode(HttpStatusCode.BadRequest)]
public sealed class ExtractionInvalidConfigurationException : CustomException
{
    /// <summary>
    /// A null details string is stored as an empty string, so the errorDetails entry is always
    /// present.
    /// </summary>
    public ExtractionInvalidConfigurationException(string errorDetails) :
        base(
            ErrorMessageKeys.ExtractionInvalidConfiguration,
            new Dictionary<string, string>()
            {
                ["errorDetails"] = errorDetails ?? string.Empty
            })
    {
    }
}
