// Stand-in for the platform telemetry library's provider, context and operation options: only the
// members the Process Mining core calls; the host that loads the library supplies the providers.
namespace UiPath.Platform.Telemetry;

/// <summary>The properties sent with an event or metric.</summary>
public interface ITelemetryContext
{
    IDictionary<string, string?> Properties { get; }

    /// <summary>A copy whose properties can change without changing this context.</summary>
    ITelemetryContext Duplicate();
}

public enum OperationScope
{
    ComponentSubscription,
}

public class OperationOptions
{
    public string? OperationName { get; set; }
    public OperationScope TelemetryScope { get; set; }
}

public interface ITelemetryProvider
{
    void TrackEvent(string name, ITelemetryContext context);
    void TrackMetric(string name, double value, ITelemetryContext context);
    void TrackDependency(string type, string name, string data, DateTimeOffset startTime, TimeSpan duration, bool success);
    void TrackOperation(OperationOptions options, Action operation);
    Task TrackOperationAsync(OperationOptions options, Func<Task> operation);
    Task<T> TrackOperationAsync<T>(OperationOptions options, Func<Task<T>> operation);
}
