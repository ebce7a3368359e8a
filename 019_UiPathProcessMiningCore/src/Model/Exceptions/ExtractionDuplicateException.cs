/*
 * Conflict (409) error for a duplicate extraction, with a fixed message key and no detail values.
 */
using UiPath.ProcessMining.Core.ExceptionHandling;
using System.Net;

namespace UiPath.ProcessMining.Core.Model.Exceptions;

[StatusCode(HttpStatusCode.Conflict)]
public sealed class ExtractionDuplicateException : CustomException
{
    public ExtractionDuplicateException() : base(ErrorMessageKeys.ExtractionDuplicate, Array.Empty<(string, string)>())
    {
    }
}
