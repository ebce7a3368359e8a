/*
 * Conflict (409) error for a transformation file, reporting the affected path as the Path detail.
 */
using System.Net;
using UiPath.ProcessMining.Core.ExceptionHandling;


namespace UiPath.ProcessMining.Core.Model.Exceptions;

[StatusCode(HttpStatusCode.Conflict)]
public class FileConflictException : CustomException
{
    public FileConflictException(string path) : base(ErrorMessageKeys.TransformationFileConflict, ("Path", path))
    {
    }
}
