/*
 * Conflict (409) error for a file path and an ETag, with the numeric ETag converted to text for
 * the message details.
 */
using System.Net;
using UiPath.ProcessMining.Core.ExceptionHandling;

namespace UiPath.ProcessMining.Core.Model.Exceptions;

[StatusCode(HttpStatusCode.Conflict)]
public class ETagConflictException : CustomException
{
    public ETagConflictException(string path, long eTag) : base(ErrorMessageKeys.ETagFileConflict, ("Path", path), ("ETag", eTag.ToString()))
    {
    }
}
