/*
 * Implements ITelemetryService with every tracking member empty, except the operation-tracking
 * methods. Those only run the passed operation on the calling thread, with no timing and no error
 * handling, so its results and exceptions reach the caller unchanged.
 */
using System.Runtime.CompilerServices;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model.IntegratedExtractors;
using UiPath.ProcessMining.ErrorReporting;

namespace UiPath.ProcessMining.Core.Services.Telemetry;

/// <summary>
/// Telemetry that sends nothing, for contexts built without the application's services (design
/// time, tools): tracked operations still run and hand back their results.
/// </summary>
public sealed class DummyTelemetryService : ITelemetryService
{
    /// <summary>
    /// Ingestion outcome and license consumption details are discarded; nothing is recorded or
    /// sent.
    /// </summary>
    public void TrackIngestion(StageId stageId, bool isPipelineSuccessful, LicenseConsumptionStatus consumptionStatus,
        LicenseConsumptionFailureReason consumptionFailureReason, string failureReason, string failureCategory) { }

    public void TrackDataModelEditError(string failureReason) { }

    public void TrackTransactionDuration(TimeSpan elapsed, bool committed) { }

    public void TrackConnectionOpen(TimeSpan elapsed, Guid connectionId) { }

    public void TrackTransactionStepTime(TimeSpan elapsed, string state) { }

    public void TrackIngestionStarted(AppId appId, StageType stageType, bool useSampleData) { }

    public void TrackIngestionEventRows(TenantId tenantId, AppId appId, string appTypeKey, StageType stageType, IngestionId ingestionId, int eventRows) { }

    public void TrackEltBuildEvent(AppId appId, EltBuildEvent buildEvent, params (string name, string value)[] additionalProperties) { }

    public void TrackQmStart() { }

    public void TrackQmStop(TimeSpan elapsed, bool success) { }

    public void TrackQmTotalRuntime(TimeSpan elapsed) { }

    public void TrackQmStep(TimeSpan elapsed, bool success, string name) { }

    public void TrackQmViewInstantiation(string view, string table, long records) { }

    public void TrackQmJoinOptimization(string table, long records) { }

    public void TrackException(Exception exception) { }

    public void TrackQmMessage<TKey>(MessageCategory category, TKey key, Dictionary<string, string> details) where TKey : Enum { }

    /// <summary>
    /// The caller name, file and line arguments are ignored, and the action runs synchronously
    /// before the method returns.
    /// </summary>
    public void TrackOperation(string operationName, Action operation, [CallerMemberName] string memberName = "",
        [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => operation();

    /// <summary>
    /// The function runs right away, before any task exists, so an exception it throws escapes this
    /// call directly instead of through the returned task. The result comes back as an already
    /// completed task.
    /// </summary>
    public Task<T> TrackOperationAsync<T>(string operationName, Func<T> operation, [CallerMemberName] string memberName = "",
        [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => Task.FromResult(operation());

    /// <summary>
    /// The operation's own task is returned as is, so awaiting it awaits the operation and surfaces
    /// its failure.
    /// </summary>
    public Task TrackOperationAsync(string operationName, Func<Task> operation, [CallerMemberName] string memberName = "",
        [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => operation();

    /// <summary>
    /// The operation's task is handed back directly, so its result and any fault arrive through
    /// that task.
    /// </summary>
    public Task<T> TrackOperationAsync<T>(string operationName, Func<Task<T>> operation, [CallerMemberName] string memberName = "",
        [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => operation();

    public void TrackConnectionOperation(ConnectionId connectionId, ConnectionType connectionType, bool created) { }

    /// <summary>
    /// failureReason defaults to null and is dropped, like the extraction and elapsed time.
    /// </summary>
    public void TrackExtractionStarted(ExtractionWithProperty extraction, TimeSpan elapsed, string failureReason = null) { }

    public void TrackExtractionFinished(ExtractionWithProperty extraction, ExtractionStatus extractionStatus, TimeSpan elapsed, string failureReason = null) { }
}
