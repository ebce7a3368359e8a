/*
 * Bad Request (400) error for invalid extraction settings; the caller's text is stored under
 * errorDetails, and null is replaced by an empty string.
 */
using System.Net;
using UiPath.ProcessMining.Core.ExceptionHandling;

namespace UiPath.ProcessMining.Core.Model.Exceptions;

[StatusCode(HttpStatusCode.BadRequest)]
public sealed class ExtractionInvalidSettingsException : CustomException
{
    public ExtractionInvalidSettingsException(string errorDetails) :
        base(ErrorMessageKeys.ExtractionInvalidSettings,
            new Dictionary<string, string>()
            {
                ["errorDetails"] = errorDetails ?? string.Empty
            })
    {
    }
}
