using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Model.Queries.Expressions;

namespace UiPath.ProcessMining.Core.Services.MessageReporting;

/// <summary>
/// Reports messages keyed by enum value, by error message key, or as ready-made details.
/// </summary>
public interface IMessageReportingService
{
    /// <summary>
    ///     Report all invocations with distinct key.
    /// </summary>
    /// <param name="key">
    ///     String representation of a problem, resulting in a message being reported both to quality manager and to the user;
    ///     cannot be <c>null</c>.
    /// </param>
    /// <param name="details">
    ///     Additional details to be supplied to the resulting message.
    /// </param>
    void Report<TK>(TK key, IDictionary<string, string>? details = null) where TK : Enum;
    /// <summary>
    /// Unlike the generic overload, details has no default here and must be given, even if null.
    /// </summary>
    void Report(ErrorMessageKeys key, Dictionary<string, string>? details);
    /// <summary>
    /// Accepts null message details.
    /// </summary>
    void Report(MessageDetails? message);
    /// <summary>A technical note for the log only, at debug level; no user sees it.</summary>
    void ReportDebug(string message);
    /// <summary>A technical note for the log only, at information level; no user sees it.</summary>
    void ReportInfo(string message);
}
