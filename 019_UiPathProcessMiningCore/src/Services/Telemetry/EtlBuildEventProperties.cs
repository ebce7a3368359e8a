/*
 * Builds telemetry properties as name/value string pairs, where each name is the name of the
 * method that made it. Both Status overloads use the same key, "Status", whether the value comes
 * from a string or from a BUILD_STATUS.
 */
using System.Globalization;

using UiPath.ProcessMining.Core.Model.DataPipeline;
using UiPath.ProcessMining.DbtExecution;

namespace UiPath.ProcessMining.Core.Services.Telemetry;

public static class EtlBuildEventProperties
{
    /// <summary>
    /// The "O" round-trip format keeps the full precision and DateTimeKind marker of the value, so
    /// the text parses back to the same instant.
    /// </summary>
    public static (string, string) Timestamp(DateTime value) => (nameof(Timestamp), value.ToString("O"));
    public static (string, string) BuildType(string value) => (nameof(BuildType), value);
    public static (string, string) Status(string status) => (nameof(Status), status);
    /// <summary>
    /// Invariant culture gives plain digits, such as "-1", whatever the culture of the host.
    /// </summary>
    public static (string, string) ExitStatus(int value) => (nameof(ExitStatus), value.ToString(CultureInfo.InvariantCulture));
    public static (string, string) Status(BUILD_STATUS status) => (nameof(Status), status.ToString());
    public static (string, string) PlatformKind(DataPlatformKind value) => (nameof(PlatformKind), value.ToString());
    public static (string, string) HasPreviousState(bool hasPreviousState) => (nameof(HasPreviousState), hasPreviousState.ToString());
}
