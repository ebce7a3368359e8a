/*
 * Holds an optional user log message and two optional callback URLs for cancelling a run.
 */
namespace UiPath.ProcessMining.Core.Model.DataPipeline;

public record CancelRunRequest(
    string? UserLogMessageOnCancel,
    Uri? CallbackBaseUrl,
    Uri? StatusCallbackUrl
);
