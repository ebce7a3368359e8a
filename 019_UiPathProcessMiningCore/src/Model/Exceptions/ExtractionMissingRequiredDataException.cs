/*
 * Bad Request (400) error listing which required extraction data is unavailable, together with
 * free-text details.
 */
using UiPath.ProcessMining.Core.ExceptionHandling;
using System.Net;

namespace UiPath.ProcessMining.Core.Model.Exceptions;

[StatusCode(HttpStatusCode.BadRequest)]
public sealed class ExtractionMissingRequiredDataException : CustomException
{
    /// <summary>
    /// Data names are joined with comma and space, so ["a", "b"] becomes "a, b", and an empty
    /// sequence gives an empty string.
    /// </summary>
    public ExtractionMissingRequiredDataException(string errorDetails, IEnumerable<string> data) :
        base(
            ErrorMessageKeys.ExtractionRequiredDataNotAvailable,
            new Dictionary<string, string>()
            {
                ["errorDetails"] = errorDetails ?? string.Empty,
                ["unavailableData"] = string.Join(", ", data),
            })
    {
    }
}
