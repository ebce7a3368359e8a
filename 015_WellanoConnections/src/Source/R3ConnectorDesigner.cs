/*
 * Opens a connection to an SAP system under the current process identity, choosing between SNC,
 * logon-ticket and plain password authentication. Both public entry points create the connection
 * from the definition and go through the private Connect, which logs the settings, opens the
 * connection and returns the connection info text. Connect hands the open connection to the
 * caller, while Test disposes it after use.
 */
using System;
using ERPConnect;
using Wellano.Common.Encoding;
using Wellano.Extractors.Common;
using Wellano.Logging;
using ILog = Wellano.Logging.ILog;

namespace Wellano.Connections.Source;

public static class R3ConnectorDesigner
{
    /// <summary>
    /// Runs once before the class is first used and sets the CPIC connect timeout to 5000 ms.
    /// </summary>
    static R3ConnectorDesigner()
    {
        ushort timeoutMs = 5000;
        Global.SetCpicConnectTimeout(ref timeoutMs);
    }

    static string Connect(in ILog log, in R3ConnectionDefinition source, in R3Connection r3Connection)
    {
        var source1 = "R3ConnectorDesigner";
        var logWithSource = log.WithSource(ref source1);

        void LogCurrentUser()
        {
            FormattableString formattableString = $"Running as '{System.Security.Principal.WindowsIdentity.GetCurrent().Name}'";
            logWithSource.Debug(ref formattableString);
        };

        R3ConnectionLogger r3ConnectionLogger = new(in logWithSource, in r3Connection);
        var sncSettings = r3Connection.SNCSettings;
        if (sncSettings.Enabled)
        {
            // A library path from the environment, when present, replaces the configured one.
            string environmentSncLibraryPath = R3ConnectionDefinition.GetEnvironmentSncLibraryPath();
            if (!string.IsNullOrEmpty(environmentSncLibraryPath))
            {
                sncSettings.LibraryPath = environmentSncLibraryPath;
            }

            sncSettings.ExternalIdType = ExternalIdType.Logon;
            sncSettings.ExternalIdData = string.Empty;

            r3ConnectionLogger.LogCommonProperties();
            r3ConnectionLogger.LogSncSettings();

            LogCurrentUser();
            r3Connection.Open();
        }
        else if (SapAuthenticationMode.WindowsAuthentication == source.SapAuthenticationMode)
        {
            LogCurrentUser();
            // source1 is reused as the ref argument that carries the ticket issuer URL.
            source1 = source.TicketIssuerUrl;
            string logonTicket = LogonTicketRetriever.RetrieveLogonTicket(in log, ref source1, null);
            r3ConnectionLogger.LogCommonProperties();

            FormattableString formattableString = $"Using logon ticket";
            logWithSource.Debug(ref formattableString);
            r3Connection.LogonTicket = logonTicket;
            r3Connection.Open();
        }
        else
        {
            r3ConnectionLogger.LogCommonProperties();
            FormattableString formattableString = $"Using plain authentication";
            logWithSource.Debug(ref formattableString);
            r3Connection.Open();
        }

        var info = r3ConnectionLogger.GetConnectionInfo();
        logWithSource.Inform(ref info);
        // The same info is logged and then returned, formatted with the invariant culture.
        return FormattableString.Invariant(info);
    }

    public static R3Connection Connect(in ILog log, in R3ConnectionDefinition source, in string password)
    {
        var r3Connection = source.CreateR3Connection(password);
        try
        {
            Connect(in log, in source, in r3Connection);
            return r3Connection;
        }
        catch
        {
            // On any failure the connection is disposed before the exception is rethrown; on
            // success the caller owns it and must dispose it.
            r3Connection.Dispose();
            throw;
        }
    }

    public static string Test(in ILog log, in R3ConnectionDefinition source, in string password)
    {
        using var r3Connection = source.CreateR3Connection(password);
        return Connect(in log, in source, in r3Connection);
    }
}
