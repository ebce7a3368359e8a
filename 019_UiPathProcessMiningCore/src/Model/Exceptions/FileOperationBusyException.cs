/*
 * Too Many Requests (429) error for a transformation file operation that is busy, with the path
 * given as Path.
 */
using System.Net;
using UiPath.ProcessMining.Core.ExceptionHandling;


namespace UiPath.ProcessMining.Core.Model.Exceptions;

[StatusCode(HttpStatusCode.TooManyRequests)]
public class FileOperationBusyException : CustomException
{
    public FileOperationBusyException(string path) : base(ErrorMessageKeys.TransformationFileBusy, ("Path", path))
    {
    }
}
