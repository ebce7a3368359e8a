/*
 * Unprocessable Entity (422) error for an operation on a transformation file that is not allowed,
 * with the path as the Path detail.
 */
using System.Net;
using UiPath.ProcessMining.Core.ExceptionHandling;


namespace UiPath.ProcessMining.Core.Model.Exceptions;

[StatusCode(HttpStatusCode.UnprocessableEntity)]
public class FileOperationNotAllowedException : CustomException
{
    public FileOperationNotAllowedException(string path) : base(ErrorMessageKeys.TransformationFileOperationNotAllowed, ("Path", path))
    {
    }
}
