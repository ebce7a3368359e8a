using UiPath.ProcessMining.Core.ExceptionHandling;
using System.Net;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Model.Exceptions;

/// <summary>
/// Invalid application state transition
/// </summary>
[StatusCode(HttpStatusCode.Conflict)]
public sealed class InvalidApplicationStateTransitionException : CustomException
{ 
    /// <summary>
    /// Invalid application state transition
    /// </summary>
    /// <param name="appId">App id</param>
    /// <param name="status">Attempted state transition</param>
    public InvalidApplicationStateTransitionException(AppId appId, AppStatus status) : base(
        ErrorMessageKeys.FailedStateTransition,
        ("id", $"{appId}"),
        ("status", $"{status}"))
    {}
}
