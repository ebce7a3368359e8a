using System;
using System.Security.Principal;
using Wellano.Extractors.Common;
using Wellano.Logging;
using ERPConnect;

namespace Wellano.Connections.Source;

/// <summary>
/// Adapts the static server connector to the ISourceConnectorServerWindows interface.
/// </summary>
public sealed class SourceConnectorServerWindows : ISourceConnectorServerWindows
{
    public IR3Connection Connect(Logging.ILog log, R3ConnectionDefinition source, string secret, WindowsIdentity identity) => R3ConnectorServerWindows.Connect(log, source, secret, identity);
}

/// <summary>
///     Logic for establishing a remote link from an SAP CS URL as well as from a SAP Connection.
/// </summary>
public readonly partial struct R3ConnectorServerWindows
{
    private readonly Logging.LogWithSource log;
    private readonly R3ConnectionDefinition source;
    private readonly R3Connection r3Connection;
    private readonly R3ConnectionLogger r3ConnectionLogger;
    private readonly WindowsIdentity callerIdentity;

    /// <summary>
    /// Same process-wide 5000 ms CPIC connect timeout as the designer connector.
    /// </summary>
    static R3ConnectorServerWindows()
    {
        ushort timeoutMs = 5000;
        Global.SetCpicConnectTimeout(ref timeoutMs);
    }

    private R3ConnectorServerWindows(in Logging.ILog log, in R3ConnectionDefinition source,
                                     in R3Connection r3Connection, in WindowsIdentity callerIdentity)
    {
        var source1 = "R3ConnectorServerWindows";
        this.log = log.WithSource(ref source1);
        this.source = source;
        this.r3Connection = r3Connection;
        // Passes the fields by ref so that the logger sees this instance's log and connection.
        r3ConnectionLogger = new R3ConnectionLogger(ref this.log, ref this.r3Connection);
        this.callerIdentity = callerIdentity;
    }

    /// <summary>
    /// Runs the action under the caller's Windows token. Throws if no identity was given. If the
    /// action throws, the "reverted" message is not logged.
    /// </summary>
    private void RunImpersonated(Action action)
    {
        WindowsIdentity windowsIdentity = callerIdentity ?? throw new InvalidOperationException("Windows identity is required for impersonation.");
        log.Debug($"Impersonating '{windowsIdentity.Name}'...");
        WindowsIdentity.RunImpersonated(windowsIdentity.AccessToken, action);
        log.Debug($"Impersonation reverted.");
    }

    /// <summary>
    ///     Connects to SAPs RFC logon service.
    /// </summary>
    /// <param name="logger">Log instance.</param>
    /// <param name="source">Connection configuration.</param>
    /// <param name="password">Password to use</param>
    /// <param name="callerIdentity">Logon identity to impersonate</param>
    public static R3Connection Connect(Logging.ILog logger, R3ConnectionDefinition source, string password, WindowsIdentity callerIdentity)
    {
        var r3Connection = source.CreateR3Connection(password);
        try
        {
            var connector = new R3ConnectorServerWindows(logger, source, r3Connection, callerIdentity);
            connector.Connect();
            return r3Connection;
        }
        catch
        {
            r3Connection.Dispose();
            throw;
        }
    }
    
    /// <summary>
    ///     Connects to SAPs RFC logon service.
    /// </summary>
    /// <param name="logger">Log instance.</param>
    /// <param name="source">Connection configuration.</param>
    /// <param name="password">Password to use</param>
    /// <param name="callerIdentity">Logon identity to impersonate</param>
    public static string Test(Logging.ILog logger, R3ConnectionDefinition source, string password, WindowsIdentity callerIdentity)
    {
        using var r3Connection = source.CreateR3Connection(password);
        var connector = new R3ConnectorServerWindows(logger, source, r3Connection, callerIdentity);
        return connector.Connect();
    }
}
