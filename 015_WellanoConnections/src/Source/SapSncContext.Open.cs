using System;
using ERPConnect;

namespace Wellano.Connections.Source;

public sealed partial class SapSncContext
{
    /// <summary>
    /// Logs on with the configured user through SNC.
    /// </summary>
    private void ConnectStatic() => Open(connection.Open);

    /// <summary>
    /// Logs on as the caller's Windows account: no external ID is named and the connection is
    /// opened while impersonating the caller.
    /// </summary>
    private void ConnectImpersonated()
    {
        connection.SNCSettings.ExternalIdType = ExternalIdType.Logon;
        connection.SNCSettings.ExternalIdData = string.Empty;
        Open(() => RunImpersonated(connection.Open));
    }

    /// <summary>
    /// The service logs on for the caller, named by the caller's user principal name.
    /// </summary>
    private void OpenExternalId()
    {
        connection.SNCSettings.ExternalIdData = GetUserPrincipalName();
        Open(connection.Open);
    }

    /// <summary>
    /// Enroll on behalf of needs a certificate issued for the caller by an enrollment service,
    /// which this build does not hold.
    /// </summary>
    private void OpenEobo() => throw new NotSupportedException("SNC with a certificate enrolled on behalf of the caller is not available.");

    /// <summary>
    /// Opens the connection on a worker thread while holding the machine-wide SNC lock; an error
    /// of the worker is thrown here.
    /// </summary>
    private void Open(Action open)
    {
        connectionLog.LogSncSettings();
        using var guard = SncGuard.Acquire();
        guard.RunWithTimeout(open);
    }
}
