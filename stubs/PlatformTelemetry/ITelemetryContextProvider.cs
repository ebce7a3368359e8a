// Stand-in for the platform telemetry library's context provider: opens a telemetry context that
// lasts until it is disposed, and hands out the one in force.
namespace UiPath.Platform.Telemetry;

public interface ITelemetryContextProvider
{
    IDisposable CreateNew(bool inheritCurrent = true);

    ITelemetryContext Current { get; }
}
