using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.ExceptionHandling;

namespace UiPath.ProcessMining.Core.Model.Exceptions;

/// <summary>
/// The app exists but its status does not allow the request; answered as HTTP 400 with the app id
/// and its status.
/// </summary>
public sealed class BadAppStatusException : BadRequestException
{
    public BadAppStatusException(AppId appId, AppStatus status)
        : base(ErrorMessageKeys.InvalidAppState, ("appId", appId.ToString()), ("status", status.ToString()))
    {
    }
}
