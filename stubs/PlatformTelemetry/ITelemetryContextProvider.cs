// Stand-in for the platform telemetry library's context provider: opens a telemetry context that
// lasts until it is disposed.
namespace UiPath.Platform.Telemetry;

public interface ITelemetryContextProvider
{
    IDisposable CreateNew(bool inheritCurrent = true);

    /// <summary>The context of the current scope.</summary>
    ITelemetryContext Current { get; }
}
