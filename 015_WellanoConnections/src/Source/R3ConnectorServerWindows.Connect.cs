using System;
using ERPConnect;
using Wellano.Extractors.Common;
using Wellano.Logging;

namespace Wellano.Connections.Source;

public readonly partial struct R3ConnectorServerWindows
{
    /// <summary>
    /// Opens the connection for the caller: with SNC in the configured credentials mode, with a
    /// logon ticket fetched as the caller, or with the password. Returns the logged connection
    /// info.
    /// </summary>
    private string Connect()
    {
        r3ConnectionLogger.LogCommonProperties();
        if (r3Connection.SNCSettings.Enabled)
        {
            r3ConnectionLogger.LogSncSettings();
            new SapSncContext(callerIdentity, r3Connection, source, log.WithoutSource).Connect();
        }
        else if (SapAuthenticationMode.WindowsAuthentication == source.SapAuthenticationMode)
        {
            log.Debug($"Using logon ticket");
            r3Connection.LogonTicket = LogonTicketRetriever.RetrieveLogonTicket(log.WithoutSource, source.TicketIssuerUrl, RunImpersonated);
            r3Connection.Open();
        }
        else
        {
            log.Debug($"Using plain authentication");
            r3Connection.Open();
        }

        var info = r3ConnectionLogger.GetConnectionInfo();
        log.Inform(info);
        return FormattableString.Invariant(info);
    }
}
