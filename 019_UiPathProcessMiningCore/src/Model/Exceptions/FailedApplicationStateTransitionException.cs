/*
 * Conflict (409) error for an app that cannot move between two statuses. The app id and both
 * statuses are rendered as text under id, fromState and toState.
 */
using UiPath.ProcessMining.Core.ExceptionHandling;
using System.Net;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Model.Exceptions;

[StatusCode(HttpStatusCode.Conflict)]
public sealed class FailedApplicationStateTransitionException : CustomException
{
    /// <summary>
    /// The single-status InvalidApplicationStateTransitionException in this namespace uses the same
    /// FailedStateTransition key but different detail names.
    /// </summary>
    public FailedApplicationStateTransitionException(AppId appId, AppStatus from, AppStatus to) : base(
        ErrorMessageKeys.FailedStateTransition,
        new Dictionary<string, string>
        {
            ["id"] = appId.ToString(),
            ["fromState"] = $"{from}",
            ["toState"] = $"{to}",
        })
    { }
}
