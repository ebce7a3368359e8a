/*
 * Table-not-found error built on BadProcessAppModelException. It takes either a table id string,
 * stored under id, or a complete details dictionary.
 */
using UiPath.ProcessMining.Core.ExceptionHandling;

namespace UiPath.ProcessMining.Core.Model.Exceptions;

public sealed class ProcessAppModelTableNotFoundException : BadProcessAppModelException
{
    public ProcessAppModelTableNotFoundException(string id) : base(
        ErrorMessageKeys.TableNotFound,
        new Dictionary<string, string>()
        {
            ["id"] = id
        })
    {
    }

    public ProcessAppModelTableNotFoundException(Dictionary<string, string> errorDetails) : base(
        ErrorMessageKeys.TableNotFound,
        errorDetails)
    {
    }
}
