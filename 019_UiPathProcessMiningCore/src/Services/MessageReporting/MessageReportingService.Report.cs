/*
 * Reports enum-keyed messages. Keys of the four known message enums are logged at their category's
 * log level with a template from ErrorMessageUtils. Every key, logged or not, is then added as a
 * translatable message to the user message container and tracked in telemetry. Details are copied
 * before they are stored, so later changes to the caller's dictionary do not reach the stored
 * message.
 */
using Microsoft.Extensions.Logging;
using UiPath.ProcessMining.Core.Services.Telemetry.Extensions;
using UiPath.ProcessMining.ErrorReporting;

namespace UiPath.ProcessMining.Core.Services.MessageReporting;

public partial class MessageReportingService
{
    /// <summary>
    /// Keys of the message DSL are logged with their template; every key goes to the user's messages and telemetry.
    /// </summary>
    public void Report<TK>(TK key, IDictionary<string, string>? details = null) where TK : Enum
    {
        switch (key)
        {
            case UserInformation k: Log(MessageCategory.User, k, ErrorMessageUtils.UserInformationTemplates, details); break;
            case UserWarning k: Log(MessageCategory.Warning, k, ErrorMessageUtils.UserWarningTemplates, details); break;
            case UserError k: Log(MessageCategory.Error, k, ErrorMessageUtils.UserErrorTemplates, details); break;
            case SystemError k: Log(MessageCategory.Technical, k, ErrorMessageUtils.SystemErrorTemplates, details); break;
            // Any other enum skips logging, and its category comes from GetEnumMessageCategory on
            // the key itself.
            default: AddToUserMessageContainer(key.GetEnumMessageCategory(), key, Copy(details)); break;
        }
    }

    public void ReportDebug(string message) => logger.LogDebug("{Message}", message);

    public void ReportInfo(string message) => logger.LogInformation("{Message}", message);

    private void Log<TK>(MessageCategory category, TK key, IDictionary<TK, string> templates,
        IDictionary<string, string>? details) where TK : struct, Enum
    {
        // The key is passed by ref, so the container entry below uses whatever key
        // GetLoggingTemplate leaves in it.
        var template = GetLoggingTemplate(ref key, templates);
        var (logTemplate, args) = DetailsToArgs(template, details);
#pragma warning disable CA2254 // the template comes from ErrorMessageUtils
        logger.Log(category.ToLogLevel(), logTemplate, args);
#pragma warning restore CA2254
        AddToUserMessageContainer(category, key, Copy(details));
    }

    private void AddToUserMessageContainer<TK>(MessageCategory category, TK key, Dictionary<string, string> details)
        where TK : Enum
    {
        userMessageContainer.Add(new TranslatableMessageDto { Key = key.ToString(), Category = category, Details = details });
        telemetryService.TrackQmMessage(category, key, details);
    }

    /// <summary>
    /// Null details give an empty dictionary, so a stored message always has a Details object.
    /// </summary>
    private static Dictionary<string, string> Copy(IDictionary<string, string>? details) =>
        details?.ToDictionary(kv => kv.Key, kv => kv.Value) ?? new();
}
