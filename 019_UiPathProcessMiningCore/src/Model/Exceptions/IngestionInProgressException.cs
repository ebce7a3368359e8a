/*
 * Conflict (409) error signalling that an ingestion is already in progress, with a fixed message
 * key and no details.
 */
using System.Net;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.ExceptionHandling;

namespace UiPath.ProcessMining.Core.Model.Exceptions;

[StatusCode(HttpStatusCode.Conflict)]
public sealed class IngestionInProgressException : CustomException
{
    public IngestionInProgressException() :
        base(ErrorMessageKeys.IngestionAlreadyInProgress, Array.Empty<(string, string)>())
    {
    }
}
