using UiPath.ProcessMining.Core.ExceptionHandling;

namespace UiPath.ProcessMining.Core.Model.Exceptions;

/// <summary>
/// An agent connection that fails validation; answered as HTTP 400 with the reason.
/// </summary>
public sealed class InvalidConnectionException : BadRequestException
{
    public InvalidConnectionException(string reason)
        : base(ErrorMessageKeys.ConnectionNotValid, ("reason", reason))
    {
    }
}
