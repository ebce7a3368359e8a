// Stand-in for the platform telemetry library's sink: the events, metrics, dependencies and
// operations the Process Mining core reports, each with the context it carries.
namespace UiPath.Platform.Telemetry;

public interface ITelemetryContext
{
    IDictionary<string, string?> Properties { get; }

    ITelemetryContext Duplicate();
}

public enum OperationScope
{
    ComponentSubscription,
}

public class OperationOptions
{
    public string OperationName { get; set; } = string.Empty;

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
