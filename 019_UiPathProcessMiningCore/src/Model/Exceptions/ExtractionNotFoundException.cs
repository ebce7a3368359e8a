/*
 * Not Found (404) extraction error built on NotFoundException, with only a message key and no
 * details.
 */
using System.Net;
using UiPath.ProcessMining.Core.ExceptionHandling;

namespace UiPath.ProcessMining.Core.Model.Exceptions;

[StatusCode(HttpStatusCode.NotFound)]
public sealed class ExtractionNotFoundException : NotFoundException
{
    public ExtractionNotFoundException() :
        base(ErrorMessageKeys.ExtractionNotFound)
    {
    }
}
