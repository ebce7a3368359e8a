/*
 * Record that holds a version string with flags for being in the global registry and for having
 * sample data.
 */
namespace UiPath.ProcessMining.Core.Apps;

public record VersionAndSampleData(string Version, bool InGlobalRegistry, bool HasSampleData);
