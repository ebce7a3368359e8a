/*
 * Checks whether a connection type is on-premises and validates a connection record, throwing
 * InvalidConnectionException at the first rule it breaks, in this order: type, name, version,
 * table names.
 */
using System.Linq;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Model.IntegratedExtractors;

namespace UiPath.ProcessMining.Core.Model.IntegratedExtractors;

public static class ConnectionTypeExtensions
{
    /// <summary>
    /// Only these two types count as on-premises.
    /// </summary>
    public static bool IsOnPrem(this ConnectionType c) => c == ConnectionType.SapOnPrem || c == ConnectionType.SqlServer;
}

public static class ConnectionDtoExtensions
{
    public static void Validate(this ConnectionDto connection)
    {
        if (!connection.Type.IsOnPrem())
        {
            throw new InvalidConnectionException("Must be an onprem connection type");
        }
        if (string.IsNullOrEmpty(connection.Name))
        {
            throw new InvalidConnectionException("Must provide connection name");
        }
        // A null or unparsable version string fails TryParse and gets the same rejection as a
        // version below the minimum.
        if (!System.Version.TryParse(connection.Version, out var version)
            || version < System.Version.Parse(OnPremAgentConstants.MinimumSupportedVersion))
        {
            throw new InvalidConnectionException($"Version not supported (Minumum supported version {OnPremAgentConstants.MinimumSupportedVersion})");
        }
        // An empty table list passes, because Any returns false when there are no elements.
        if (connection.Tables.Value.Any(t => string.IsNullOrEmpty(t.Name)))
        {
            throw new InvalidConnectionException("Table name must be provided for tables");
        }
    }
}
