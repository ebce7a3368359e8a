/*
 * Conflict (409) error for publishing an app while an ingestion is already running, carrying no
 * detail values.
 */
using UiPath.ProcessMining.Core.ExceptionHandling;
using System.Net;

namespace UiPath.ProcessMining.Core.Model.Exceptions;

[StatusCode(HttpStatusCode.Conflict)]
public sealed class PublishAppIngestionInProgressException : CustomException
{
    public PublishAppIngestionInProgressException() : base(ErrorMessageKeys.PublishAppIngestionAlreadyInProgress, Array.Empty<(string, string)>())
    {
    }
}
