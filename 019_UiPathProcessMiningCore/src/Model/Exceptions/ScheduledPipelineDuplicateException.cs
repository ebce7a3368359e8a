/*
 * Conflict (409) error for a duplicate scheduled pipeline, using a fixed message key with no
 * detail values.
 */
using System.Net;
using UiPath.ProcessMining.Core.ExceptionHandling;

namespace UiPath.ProcessMining.Core.Model.Exceptions;

[StatusCode(HttpStatusCode.Conflict)]
public sealed class ScheduledPipelineDuplicateException : CustomException
{
    public ScheduledPipelineDuplicateException() : base(ErrorMessageKeys.DuplicateScheduledPipelineException, Array.Empty<(string, string)>())
    {
    }
}
