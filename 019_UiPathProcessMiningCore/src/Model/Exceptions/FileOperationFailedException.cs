/*
 * Internal Server Error (500) for a transformation file operation that failed, carrying the file
 * path under Path.
 */
using System.Net;
using UiPath.ProcessMining.Core.ExceptionHandling;


namespace UiPath.ProcessMining.Core.Model.Exceptions;

[StatusCode(HttpStatusCode.InternalServerError)]
public class FileOperationFailedException : CustomException
{
    public FileOperationFailedException(string path) : base(ErrorMessageKeys.TransformationFileOperationFailed, ("Path", path))
    {
    }
}
