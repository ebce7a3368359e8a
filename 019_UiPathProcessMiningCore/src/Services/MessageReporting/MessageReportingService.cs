/*
 * Records reported messages: each report is tagged with its key's category and handed, with a copy
 * of its details, to the user message container. The private helpers prepare logging by choosing a
 * key's template and rewriting its {{Name}} placeholders into {@Name} holes, filled in template
 * order from the details.
 */
namespace UiPath.ProcessMining.Core.Services.MessageReporting;

using System.Text.RegularExpressions;
using ExceptionHandling;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Model.Queries.Expressions;
using System.Linq;
using ErrorReporting;
using ErrorReporting.UserMessageContainer;
using Extensions.Logger;
using Telemetry;
using Telemetry.Extensions;

public partial class MessageReportingService : IMessageReportingService
{
    private readonly IUserMessageContainer userMessageContainer;
    private readonly ILogger<MessageReportingService> logger;
    private readonly IHostEnvironment environment;
    private readonly ITelemetryService telemetryService;

    public MessageReportingService(
        IUserMessageContainer userMessageContainer,
        ILogger<MessageReportingService> logger,
        IHostEnvironment environment,
        ITelemetryService telemetryService)
    {
        this.userMessageContainer = userMessageContainer;
        this.logger = logger;
        this.environment = environment;
        this.telemetryService = telemetryService;
    }

    /// <summary>
    /// Wraps the key and details in a MessageDetails and follows the same path as the overload
    /// below.
    /// </summary>
    public void Report(ErrorMessageKeys key, Dictionary<string, string> details) =>
        Report(new MessageDetails(key, details));

    /// <summary>
    /// Details are copied into a new dictionary, so later changes to the caller's collection do not
    /// affect the stored message. A null message reports nothing.
    /// </summary>
    public void Report(MessageDetails? message)
    {
        if (message is null)
            return;
        AddToUserMessageContainer(
            message.Key.GetEnumMessageCategory(),
            message.Key,
            message.Details.ToDictionary(
                kv => kv.Key,
                kv => kv.Value));
    }

    private string GetLoggingTemplate<TK>(ref TK key, IDictionary<TK, string>
            templatesDictionary)
        where TK : struct
    {
        if (templatesDictionary.TryGetValue(key, out var template))
            return template;

        logger.WarningKeyTemplateMissing(key.ToString());
        // The key is passed by ref, so the caller also sees it reset to its type's default. If
        // that default has no template either, the indexer throws KeyNotFoundException.
        key = default;
        return templatesDictionary[key];
    }


    private (string template, object[] args) DetailsToArgs(string template, IDictionary<string, string>? details)
    {
        details = details ?? new Dictionary<string, string>();
        // Each {{Name}} occurrence, repeats included, yields one argument in left-to-right order.
        // A name absent from details logs a warning and becomes "n/a", and null details make every
        // placeholder "n/a".
        var args = RegexHelper.TemplateParamsRegex().Matches(template)
            .Select(argMatch => argMatch.Groups[1].Value)
            .Select(key =>
            {
                if (details.TryGetValue(key, out var value))
                {
                    return value;
                }

                logger.LogWarning(
                    "No argument value supplied for argument '{Arg}' in template '{LogTemplate}' ({Args})",
                    key,
                    template,
                    string.Join(",", details));
                return "n/a";
            }).Cast<object>()
            .ToArray();
        var logErrorTemplate = RegexHelper.TemplateParamsRegex().Replace(template, "{@$1}");
        return (logErrorTemplate, args);
    }
}

internal static partial class RegexHelper
{
    [GeneratedRegex(@"[{]{2}\s*([^}]+)\s*[}]{2}")]
    internal static partial Regex TemplateParamsRegex();
}
