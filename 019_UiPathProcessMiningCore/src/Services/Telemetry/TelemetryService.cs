/*
 * Reports events, metrics, dependencies and timed operations to an ITelemetryProvider. Most
 * tracking methods take Current.Duplicate() from the context provider, set string properties on
 * that result and pass it to the provider under a fixed or derived event name. The QM methods
 * share GetBaseQmTelemetryContext, which stamps application, ingestion and stage ids from the
 * metadata context. The extraction methods share GetExtractionTelemetryContext, which adds
 * extraction details and success or error fields. The TrackOperation overloads instead wrap a
 * delegate and name the operation after the caller's location, which the compiler fills in.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Model;
using UiPath.ProcessMining.Core.Model.IntegratedExtractors;
using UiPath.ProcessMining.Core.Services.Query.Services.ApplicationMetadataContext;
using UiPath.ProcessMining.Core.Utils;
using UiPath.ProcessMining.ErrorReporting;
using UiPath.Platform.Telemetry;

namespace UiPath.ProcessMining.Core.Services.Telemetry;

/// <summary>
/// Holds no state of its own beyond the three injected dependencies; the provider and the metadata
/// context are used straight from the primary constructor parameters.
/// </summary>
[ExcludeFromCodeCoverage]
public class TelemetryService(
    ITelemetryProvider telemetryProvider,
    ITelemetryContextProvider telemetryContext,
    IApplicationMetadataContext applicationMetadataContext) : ITelemetryService
{
    /// <summary>
    /// Methods reach the context provider through this field; their locals named telemetryContext
    /// hold the duplicated contexts, not this provider.
    /// </summary>
    private readonly ITelemetryContextProvider telemetryContextProvider = telemetryContext;

    public void TrackIngestion(StageId stageId, bool isPipelineSuccessful, LicenseConsumptionStatus consumptionStatus, LicenseConsumptionFailureReason consumptionFailureReason, string failureReason, string failureCategory)
    {
        // Properties are set on the context returned by Duplicate(), not on Current itself; every
        // other method follows the same pattern.
        var telemetryContext = telemetryContextProvider.Current.Duplicate();
        telemetryContext.Properties["StageId"] = stageId.ToString();
        telemetryContext.Properties["Successful"] = isPipelineSuccessful.ToString();
        telemetryContext.Properties["ConsumptionStatus"] = consumptionStatus.ToString();
        telemetryContext.Properties["ConsumptionFailureReason"] = consumptionFailureReason.ToString();
        telemetryContext.Properties["FailureReason"] = failureReason;
        telemetryContext.Properties["FailureCategory"] = failureCategory;
        telemetryProvider.TrackEvent("pmcmonitoring:ingestion", telemetryContext);
    }

    public void TrackDataModelEditError(string failureReason)
    {
        var telemetryContext = telemetryContextProvider.Current.Duplicate();
        telemetryContext.Properties["FailureReason"] = failureReason;
        telemetryProvider.TrackEvent("DataModelEditErrors", telemetryContext);
    }

    public void TrackTransactionDuration(TimeSpan elapsed, bool committed)
    {
        // The committed flag selects the metric name: false gives
        // Transaction.NotCommitted.Duration. The value is in milliseconds, so 1.5 s is sent as
        // 1500.
        var key = committed ? "Transaction.Duration" : "Transaction.NotCommitted.Duration";
        telemetryProvider.TrackMetric(key, elapsed.TotalMilliseconds, telemetryContextProvider.Current.Duplicate());
    }

    public void TrackEltBuildEvent(AppId appId, EltBuildEvent buildEvent, params (string name, string value)[] additionalProperties)
    {
        var telemetryContext = telemetryContextProvider.Current.Duplicate();

        telemetryContext.Properties["AppId"] = appId.ToString();
        // Extra pairs are applied after AppId and in order, so a later pair with the same key
        // wins, and a pair named AppId replaces the one set above.
        foreach (var (key, value) in additionalProperties)
        {
            telemetryContext.Properties[key] = value;
        }

        // The event name is built from the enum value's name behind an elt: prefix.
        telemetryProvider.TrackEvent($"elt:{buildEvent}", telemetryContext);
    }

    public void TrackIngestionStarted(AppId appId, StageType stageType, bool useSampleData)
    {
        var telemetryContext = telemetryContextProvider.Current.Duplicate();

        telemetryContext.Properties["AppId"] = appId.ToString();
        telemetryContext.Properties["StageType"] = stageType.ToString();
        telemetryContext.Properties["UseSampleData"] = useSampleData.ToString();

        telemetryProvider.TrackEvent("pmcmonitoring:ingestionStarted", telemetryContext);
    }

    public void TrackIngestionEventRows(TenantId tenantId, AppId appId, string appTypeKey, StageType stageType, IngestionId ingestionId, int eventRows)
    {
        var telemetryContext = telemetryContextProvider.Current.Duplicate();

        telemetryContext.Properties["AppId"] = appId.ToString();
        telemetryContext.Properties["StageType"] = stageType.ToString();
        telemetryContext.Properties["IngestionId"] = ingestionId.ToString();
        // Invariant culture keeps the row count free of culture-specific formatting.
        telemetryContext.Properties["EventRows"] = eventRows.ToString(CultureInfo.InvariantCulture);
        telemetryContext.Properties["CloudTenantId"] = tenantId.ToString();
        telemetryContext.Properties["AppTypeKey"] = appTypeKey;

        telemetryProvider.TrackEvent("pmcmonitoring:ingestionEventRows", telemetryContext);
    }

    public void TrackConnectionOpen(TimeSpan elapsed, Guid connectionId)
    {
        var telemetryContext = telemetryContextProvider.Current.Duplicate();
        telemetryContext.Properties["Connection.connectionId"] = connectionId.ToString();
        telemetryContext.Properties["Connection.duration"] = elapsed.TotalMilliseconds.ToString();
        telemetryProvider.TrackEvent("pmcmonitoring:OpenConnectionToDb", telemetryContext);
    }

    public void TrackTransactionStepTime(TimeSpan elapsed, string state)
    {
        var telemetryContext = telemetryContextProvider.Current.Duplicate();
        telemetryContext.Properties["transaction.duration"] = elapsed.TotalMilliseconds.ToString();

        // The start time is computed as now minus elapsed, so a 200 ms step is reported as having
        // begun 200 ms before this call. The success flag passed is always true, and the state
        // text goes in as the second argument.
        telemetryProvider.TrackDependency("SQL Database", state, string.Empty, DateTimeOffset.UtcNow - elapsed, elapsed, true);
    }

    public void TrackQmStart()
    {
        var telemetryContext = GetBaseQmTelemetryContext();
        telemetryProvider.TrackEvent("pmcmonitoring:qm:start", telemetryContext);
    }

    public void TrackQmStop(TimeSpan elapsed, bool success)
    {
        var telemetryContext = GetBaseQmTelemetryContext();
        // Stop sends both an event and a metric built on the same context; elapsed_ms is written
        // in invariant culture, so 1.5 s reads 1500.
        telemetryContext.Properties["elapsed_ms"] = elapsed.TotalMilliseconds.ToString(CultureInfo.InvariantCulture);
        telemetryContext.Properties["success"] = success.ToString();
        telemetryProvider.TrackEvent("pmcmonitoring:qm:stop", telemetryContext);
        telemetryProvider.TrackMetric("pmcmonitoring:qm:runtime:all_steps_ms", elapsed.TotalMilliseconds, telemetryContext);
    }
    /// <summary>
    /// Same shape as TrackQmStop, but with its own event and metric names and no success property.
    /// </summary>
    public void TrackQmTotalRuntime(TimeSpan elapsed)
    {
        var telemetryContext = GetBaseQmTelemetryContext();
        telemetryContext.Properties["elapsed_ms"] = elapsed.TotalMilliseconds.ToString(CultureInfo.InvariantCulture);
        telemetryProvider.TrackEvent("pmcmonitoring:qm:total_runtime", telemetryContext);
        telemetryProvider.TrackMetric("pmcmonitoring:qm:runtime:total_ms", elapsed.TotalMilliseconds, telemetryContext);
    }

    public void TrackQmStep(TimeSpan elapsed, bool success, string name)
    {
        var telemetryContext = GetBaseQmTelemetryContext();
        telemetryContext.Properties["elapsed_ms"] = elapsed.TotalMilliseconds.ToString(CultureInfo.InvariantCulture);
        telemetryContext.Properties["name"] = name;
        telemetryContext.Properties["success"] = success.ToString();
        telemetryProvider.TrackEvent("pmcmonitoring:qm:execute_step", telemetryContext);
        // The step name is embedded in the metric name, so every distinct step gets its own
        // metric; a step named load gives pmcmonitoring:qm:runtime:step_load_ms.
        telemetryProvider.TrackMetric($"pmcmonitoring:qm:runtime:step_{name}_ms", elapsed.TotalMilliseconds, telemetryContext);
    }

    public void TrackQmViewInstantiation(string view, string table, long records)
    {
        var telemetryContext = GetBaseQmTelemetryContext();
        telemetryContext.Properties["view"] = view;
        telemetryContext.Properties["table"] = table;
        telemetryContext.Properties["records"] = records.ToString(CultureInfo.InvariantCulture);
        telemetryProvider.TrackEvent("pmcmonitoring:qm:instantiate_table", telemetryContext);
    }

    public void TrackQmJoinOptimization(string table, long records)
    {
        var telemetryContext = GetBaseQmTelemetryContext();
        telemetryContext.Properties["table"] = table;
        telemetryContext.Properties["records"] = records.ToString(CultureInfo.InvariantCulture);
        telemetryProvider.TrackEvent("pmcmonitoring:qm:join_optimization", telemetryContext);
    }

    public void TrackQmMessage<TKey>(MessageCategory category, TKey key, Dictionary<string, string> details)
        where TKey : Enum
    {
        var telemetryContext = GetBaseQmTelemetryContext();
        telemetryContext.Properties["category"] = category.ToString();
        // The key is the enum type name followed by a dot and either the value from
        // GetEnumMemberValue or, when that is null or empty, the enum value itself. The (object)
        // cast gives both branches of the conditional a common type.
        telemetryContext.Properties["key"] = $"{key.GetType().Name}.{(string.IsNullOrEmpty(key.GetEnumMemberValue()) ? (object)key : key.GetEnumMemberValue())}";
        // Details go into one property as a JSON string; a null dictionary serializes to the text
        // null.
        telemetryContext.Properties["details"] = JsonConvert.SerializeObject(details);
        telemetryProvider.TrackEvent("pmcmonitoring:qm:message", telemetryContext);
    }

    /// <summary>
    /// The caller attributes are filled in by the compiler at each call site, so the operation name
    /// reads like Load at C:\src\Job.cs(42): Run().
    /// </summary>
    public void TrackOperation(string operationName, Action operation, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
    {
        telemetryProvider.TrackOperation(new OperationOptions
        {
            OperationName = $"{operationName} at {FormatCallerLocation(memberName, sourceFilePath, sourceLineNumber)}",
            TelemetryScope = OperationScope.ComponentSubscription,
        }, operation);
    }

    /// <summary>
    /// Task.Run puts the synchronous delegate on the thread pool so it fits the provider's
    /// asynchronous overload; awaiting it passes the delegate's result or exception on to the
    /// caller.
    /// </summary>
    public Task<T> TrackOperationAsync<T>(string operationName, Func<T> operation, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
    {
        return telemetryProvider.TrackOperationAsync(new OperationOptions
        {
            OperationName = $"{operationName} at {FormatCallerLocation(memberName, sourceFilePath, sourceLineNumber)}",
            TelemetryScope = OperationScope.ComponentSubscription,
        }, async () => await Task.Run(operation));
    }

    /// <summary>
    /// Here the delegate already returns a task, so it goes to the provider unwrapped.
    /// </summary>
    public Task TrackOperationAsync(string operationName, Func<Task> operation, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
    {
        return telemetryProvider.TrackOperationAsync(new OperationOptions
        {
            OperationName = $"{operationName} at {FormatCallerLocation(memberName, sourceFilePath, sourceLineNumber)}",
            TelemetryScope = OperationScope.ComponentSubscription,
        }, operation);
    }

    /// <summary>
    /// Same as above, but with a result value carried through the tracked task.
    /// </summary>
    public Task<T> TrackOperationAsync<T>(string operationName, Func<Task<T>> operation, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
    {
        return telemetryProvider.TrackOperationAsync(new OperationOptions
        {
            OperationName = $"{operationName} at {FormatCallerLocation(memberName, sourceFilePath, sourceLineNumber)}",
            TelemetryScope = OperationScope.ComponentSubscription,
        }, operation);
    }

    public void TrackException(Exception exception)
    {
        var telemetryContext = telemetryContextProvider.Current.Duplicate();
        // StackTrace is null for an exception that was never thrown, and that null is stored as
        // is.
        telemetryContext.Properties["stackTrace"] = exception.StackTrace;
        if (exception is CustomException customException)
        {
            // Every error detail gets the details_ prefix, so a key Table becomes details_Table
            // and cannot overwrite stackTrace.
            foreach (var (key, value) in customException.ErrorDetails)
            {
                telemetryContext.Properties[$"details_{key}"] = value;
            }
        }

        // The exception message forms part of the event name, so each distinct message shows up as
        // a separate event name.
        telemetryProvider.TrackEvent($"Exception: {exception.Message}", telemetryContext);
    }

    public void TrackConnectionOperation(ConnectionId connectionId, ConnectionType connectionType, bool created)
    {
        var telemetryContext = telemetryContextProvider.Current.Duplicate();

        telemetryContext.Properties["ConnectionId"] = connectionId.ToString();
        telemetryContext.Properties["ConnectionType"] = connectionType.ToString();

        // The created flag selects between the connectionCreated and connectionUpdated event
        // names; the properties are identical for both.
        telemetryProvider.TrackEvent(created ? "pmcmonitoring:connectionCreated" : "pmcmonitoring:connectionUpdated", telemetryContext);
    }

    public void TrackExtractionStarted(ExtractionWithProperty extraction, TimeSpan elapsed, string failureReason = null)
    {
        var telemetryContext = GetExtractionTelemetryContext(extraction, failureReason);

        telemetryProvider.TrackEvent($"pmcmonitoring:extractionStarted", telemetryContext);
        // The duration metric takes a fresh Current.Duplicate() rather than the extraction context
        // built above, so it carries none of the extraction or success properties.
        telemetryProvider.TrackMetric($"pmcmonitoring:extractionStartedDuration", elapsed.TotalMilliseconds, telemetryContextProvider.Current.Duplicate());
    }

    public void TrackExtractionFinished(ExtractionWithProperty extraction, ExtractionStatus extractionStatus, TimeSpan elapsed, string failureReason = null)
    {
        var telemetryContext = GetExtractionTelemetryContext(extraction, failureReason);
        // ExtractionStatus is added to the shared extraction context, and only the finished event
        // carries it.
        telemetryContext.Properties["ExtractionStatus"] = extractionStatus.ToString();

        telemetryProvider.TrackEvent($"pmcmonitoring:extractionFinished", telemetryContext);
        telemetryProvider.TrackMetric($"pmcmonitoring:extractionFinishedDuration", elapsed.TotalMilliseconds, telemetryContextProvider.Current.Duplicate());
    }

    private static string FormatCallerLocation(string memberName, string sourceFilePath, int sourceLineNumber)
    {
        // Produces path(line): member(), which forms the suffix of every operation name.
        return $"{sourceFilePath}({sourceLineNumber}): {memberName}()";
    }

    private ITelemetryContext GetBaseQmTelemetryContext()
    {
        var telemetryContext = telemetryContextProvider.Current.Duplicate();
        // Each id that is null in the metadata context is recorded as the text unknown rather than
        // left out of the properties.
        telemetryContext.Properties["application_id"] = applicationMetadataContext.ApplicationId?.ToString() ?? "unknown";
        telemetryContext.Properties["ingestion_id"] = applicationMetadataContext.IngestionId?.ToString() ?? "unknown";
        telemetryContext.Properties["stage_type"] = applicationMetadataContext.StageType?.ToString() ?? "unknown";
        telemetryContext.Properties["stage_id"] = applicationMetadataContext.StageId?.ToString() ?? "unknown";
        
        return telemetryContext;
    }

    private ITelemetryContext GetExtractionTelemetryContext(ExtractionWithProperty extraction, string failureReason)
    {
        var telemetryContext = telemetryContextProvider.Current.Duplicate();
        telemetryContext.Properties["CloudTenantId"] = extraction.TenantId.ToString();
        telemetryContext.Properties["CloudOrganizationId"] = extraction.OrganizationId.ToString();
        telemetryContext.Properties["StageId"] = extraction.StageId.ToString();
        telemetryContext.Properties["AppId"] = extraction.AppId.ToString();
        telemetryContext.Properties["AppTypeKey"] = extraction.AppTypeKey;
        telemetryContext.Properties["HasAdditionalTables"] = extraction.HasAdditionalTables.ToString();
        telemetryContext.Properties["SourceSystem"] = extraction.ConnectorKey;

        // An empty failure reason counts the same as null: Success is True and no error fields are
        // set. Any other text sets Success to False, stores the text as ErrorLog, and sets
        // ErrorType to System when IsSystemError is set and to User otherwise.
        if (!string.IsNullOrEmpty(failureReason))
        {
            telemetryContext.Properties["Success"] = bool.FalseString;
            telemetryContext.Properties["ErrorLog"] = failureReason;
            telemetryContext.Properties["ErrorType"] = extraction.IsSystemError ? "System" : "User";
        }
        else
        {
            telemetryContext.Properties["Success"] = bool.TrueString;
        }

        return telemetryContext;
    }
}
