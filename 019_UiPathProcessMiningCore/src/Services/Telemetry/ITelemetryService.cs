/*
 * Declares the telemetry calls used to report ingestion outcomes, data model errors, transaction
 * and connection timings, ELT build events, QM steps, extraction progress and exceptions. Most
 * methods take an already measured TimeSpan and return nothing. The TrackOperation overloads
 * instead take the work itself as a delegate, so an implementation can run and time it.
 * Caller-information attributes on those overloads let the compiler fill in the calling member,
 * file and line.
 */
using System.Runtime.CompilerServices;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Dto;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model.IntegratedExtractors;
using UiPath.ProcessMining.ErrorReporting;

namespace UiPath.ProcessMining.Core.Services.Telemetry
{
    /// <summary>
    /// Service responsible for sending telemetry data to Application Insights
    /// https://learn.microsoft.com/en-us/azure/azure-monitor/app/asp-net-core#add-an-applicationinsights-connection-string
    /// https://learn.microsoft.com/en-us/azure/azure-monitor/app/asp-net-core#export-custom-telemetry-from-server-side-application-code
    /// </summary>
    public interface ITelemetryService
    {
        /// <summary>
        /// One call carries the pipeline success flag, the license consumption status and failure
        /// reason, and free-text failure reason and category strings.
        /// </summary>
        void TrackIngestion(
           StageId stageId,
           bool isPipelineSuccessful,
           LicenseConsumptionStatus consumptionStatus,
           LicenseConsumptionFailureReason consumptionFailureReason,
           string failureReason,
           string failureCategory);

        void TrackDataModelEditError(string failureReason);

        /// <summary>
        /// The committed flag lets committed and uncommitted transactions be reported through the
        /// same call, each with its elapsed time.
        /// </summary>
        void TrackTransactionDuration(TimeSpan elapsed, bool committed);

        void TrackConnectionOpen(TimeSpan elapsed, Guid connectionId);

        void TrackTransactionStepTime(TimeSpan elapsed, string state);

        void TrackIngestionStarted(AppId appId, StageType stageType, bool useSampleData);

        /// <summary>
        /// Will be called when we send data to ELT for loading, it is used to get the metric we will bill on (event rows)
        /// </summary>
        void TrackIngestionEventRows(TenantId tenantId, AppId appId, string appTypeKey, StageType stageType, IngestionId ingestionId, int eventRows);

        /// <summary>
        /// Extra properties are a params array of (name, value) tuples, so callers list zero or
        /// more inline, e.g. TrackEltBuildEvent(appId, buildEvent, ("key", "value")).
        /// </summary>
        void TrackEltBuildEvent(
            AppId appId,
            EltBuildEvent buildEvent,
            params (string name, string value)[] additionalProperties);

        /// <summary>
        /// TrackQmStart takes no arguments, while its counterpart TrackQmStop carries the elapsed
        /// time and a success flag.
        /// </summary>
        void TrackQmStart();

        void TrackQmStop(TimeSpan elapsed, bool success);

        void TrackQmTotalRuntime(TimeSpan elapsed);

        void TrackQmStep(TimeSpan elapsed, bool success, string name);

        /// <summary>
        /// Track data model views - helps monitor dimensional reductations.
        /// </summary>
        void TrackQmViewInstantiation(string view, string table, long records);

        /// <summary>
        /// Track data model view join optimization - helps monitor how many rows are removed by the join-optimization.
        /// </summary>
        void TrackQmJoinOptimization(string table, long records);

        void TrackException(Exception exception);

        /// <summary>
        /// The where TKey : Enum constraint limits keys to enum types, and details holds free-form
        /// string pairs.
        /// </summary>
        void TrackQmMessage<TKey> (MessageCategory category, TKey key, Dictionary<string, string> details)
            where TKey : Enum;

        /// <summary>
        /// Callers should leave out the last three arguments, because the compiler supplies the
        /// caller's member name, source file path and line number.
        /// </summary>
        void TrackOperation(
            string operationName, 
            Action operation,
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0);
        
        /// <summary>
        /// This takes a synchronous Func&lt;T&gt; but returns Task&lt;T&gt;, so callers await the
        /// result even though the delegate itself is not asynchronous.
        /// </summary>
        Task<T> TrackOperationAsync<T>(
            string operationName,
            Func<T> operation,
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0);

        /// <summary>
        /// The two overloads below take asynchronous delegates, one returning a plain Task and one
        /// returning Task&lt;T&gt;.
        /// </summary>
        Task TrackOperationAsync(
            string operationName,
            Func<Task> operation,
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0);

        Task<T> TrackOperationAsync<T>(
            string operationName,
            Func<Task<T>> operation,
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0);

        void TrackConnectionOperation(ConnectionId connectionId, ConnectionType connectionType, bool created);

        /// <summary>
        /// failureReason defaults to null, so calls without a failure can omit it.
        /// </summary>
        void TrackExtractionStarted(ExtractionWithProperty extraction, TimeSpan elapsed, string failureReason = null);

        /// <summary>
        /// As with TrackExtractionStarted, failureReason is optional and defaults to null.
        /// </summary>
        void TrackExtractionFinished(ExtractionWithProperty extraction, ExtractionStatus extractionStatus, TimeSpan elapsed, string failureReason = null);
    }
}
