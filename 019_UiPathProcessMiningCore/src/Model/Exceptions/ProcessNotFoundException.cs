/*
 * Process-not-found error built on BadProcessAppModelException, taking either a details dictionary
 * or an optional process id.
 */
using UiPath.ProcessMining.Core.ExceptionHandling;

namespace UiPath.ProcessMining.Core.Model.Exceptions;

public sealed class ProcessNotFoundException : BadProcessAppModelException
{
    public ProcessNotFoundException(Dictionary<string, string> errorDetails) : base(
        ErrorMessageKeys.ProcessNotFound,
        errorDetails)
    {
    }

    /// <summary>
    /// A null process id gives an empty id value, so the details always contain the id key.
    /// </summary>
    public ProcessNotFoundException(Apps.ProcessId? processId) : this(
        new Dictionary<string, string> { ["id"] = processId?.Value ?? string.Empty })
    {
    }
}
