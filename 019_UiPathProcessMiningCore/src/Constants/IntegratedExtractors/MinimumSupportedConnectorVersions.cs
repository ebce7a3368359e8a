using System.Diagnostics.CodeAnalysis;

namespace UiPath.ProcessMining.Core.Constants.IntegratedExtractors;

/// <summary>
/// The connectors a source connection may use, each with the oldest connector version accepted.
/// </summary>
public static class MinimumSupportedConnectorVersions
{
    private static readonly Dictionary<string, Version> Versions = new()
    {
        ["uipath-salesforce-sfdc"] = new Version(1, 0),
        ["uipath-servicenow-servicenow"] = new Version(1, 0),
        ["uipath-oracle-netsuite"] = new Version(1, 0),
    };

    public static bool TryGetValue(string connectorKey, [NotNullWhen(true)] out Version? version) =>
        Versions.TryGetValue(connectorKey, out version);
}
