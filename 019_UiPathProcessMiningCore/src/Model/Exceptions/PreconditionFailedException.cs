/*
 * Precondition Failed (412) error. It reports either a version mismatch, naming the resource and
 * both versions, or a caller-chosen message key with no details.
 */
using UiPath.ProcessMining.Core.ExceptionHandling;
using System.Net;

namespace UiPath.ProcessMining.Core.Model.Exceptions;

[StatusCode(HttpStatusCode.PreconditionFailed)]
public sealed class PreconditionFailedException : CustomException
{
    /// <summary>
    /// The actualVersion argument is stored under the providedVersion key, next to expectedVersion.
    /// </summary>
    public PreconditionFailedException(string name, string actualVersion, string expectedVersion) : 
        base(ErrorMessageKeys.VersionMismatch,
            new Dictionary<string, string>()
            {
                ["resource"] = name,
                ["providedVersion"] = actualVersion,
                ["expectedVersion"] = expectedVersion,
            })
    {
    }
    
    public PreconditionFailedException(ErrorMessageKeys errorCode) : base(errorCode, Array.Empty<(string, string)>())
    {
    }
}
