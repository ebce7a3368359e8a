/*
 * Opens an SAP connection over SNC in the mode that the connection definition names, with helpers
 * that work with the caller's Windows identity. Connect chooses the logon path;
 * GetUserPrincipalName resolves the caller's SID to a domain UPN, and RunImpersonated runs code
 * under the caller's token. SncGuard serializes SNC connection attempts through a named mutex and
 * can run an open call on a background thread with a time limit.
 */
using System;
using System.DirectoryServices.AccountManagement;
using System.Runtime.ExceptionServices;
using System.Security.Principal;
using System.Threading;
using Wellano.Logging;
using ERPConnect;
using Wellano.Extractors.Common;
using ILog = Wellano.Logging.ILog;

namespace Wellano.Connections.Source;

/// <summary>
///     Configures, identifies to SAP R3 and opens a connection. Ensure that only one instance runs on the current machine.
/// </summary>
public sealed partial class SapSncContext
{
    private readonly LogWithSource log;
    private readonly R3Connection connection;
    private readonly R3ConnectionDefinition source;
    /// <summary>
    /// Caller whose identity is impersonated and whose UPN is looked up; null makes both helpers
    /// throw.
    /// </summary>
    private readonly WindowsIdentity callerIdentity;
    private readonly R3ConnectionLogger connectionLog;

    /// <summary>
    /// Shared setup for the public constructor, which also sets the caller identity and the
    /// connection logger.
    /// </summary>
    private SapSncContext(ILog log, R3Connection con, R3ConnectionDefinition src)
    {
        var s = "SNCLogon";
        this.log = log.WithSource(ref s);
        connection = con;
        source = src;
    }
    
    public SapSncContext(WindowsIdentity callerIdentity, R3Connection connection, R3ConnectionDefinition src, ILog l)
        : this(l, connection, src)
    {
        this.callerIdentity = callerIdentity;
        connectionLog = new R3ConnectionLogger(ref log, ref this.connection);
    }

    public void Connect()
    {
        log.Debug($"Attempting SNC authentication with {source.SapCredentialsMode}");
        switch (source.SapCredentialsMode)
        {
            // Eobo and external ID logons clear the password before opening, while impersonation
            // and the password-based modes keep it.
            case SapCredentialsMode.Eobo:
                connection.Password = string.Empty;
                OpenEobo();
                break;

            case SapCredentialsMode.ExternalId:
                connection.Password = string.Empty;
                OpenExternalId();
                break;

            case SapCredentialsMode.Impersonation:
                ConnectImpersonated();
                break;

            case SapCredentialsMode.SapLogon:
            case SapCredentialsMode.UsingPassword:
                ConnectStatic();
                break;

            default:
                throw new NotSupportedException($"SNC with {source.SapCredentialsMode} is not supported.");
        }
    }

    private void LogCurrentUser()
    {
        FormattableString formattableString = $"Running as '{WindowsIdentity.GetCurrent().Name}'";
        log.Debug(in formattableString);
    }

    /// <summary>
    /// Looks up the caller's SID in the current domain and returns its UPN; throws when the
    /// identity is null, unauthenticated, has no SID or has no matching domain user.
    /// </summary>
    private string GetUserPrincipalName()
    {
        LogCurrentUser();
        var windowsIdentity = callerIdentity;
        if (windowsIdentity == null)
        {
            throw new InvalidOperationException("Windows identity is required to determine user principal name.");
        }

        if (!windowsIdentity.IsAuthenticated)
        {
            throw new InvalidOperationException("Windows identity must be authenticated.");
        }

        string value = windowsIdentity.User?.Value;
        if (value == null)
        {
            throw new InvalidOperationException("Windows identity must contain user SID");
        }

        string text = value;
        using PrincipalContext principalContext = new(ContextType.Domain);
        using UserPrincipal userPrincipal = UserPrincipal.FindByIdentity(principalContext, IdentityType.Sid, text);
        string text2 = userPrincipal?.UserPrincipalName;
        if (text2 == null)
        {
            throw new InvalidOperationException("Could not find user principal for SID '" + text + "'.");
        }

        string text3 = text2;
        FormattableString formattableString = $"Found UPN {text3}";
        log.Debug(in formattableString);
        return text3;
    }

    private void RunImpersonated(Action action)
    {
        WindowsIdentity windowsIdentity = callerIdentity ?? throw new InvalidOperationException("Windows identity is required for impersonation.");
        log.Debug($"Impersonating '{windowsIdentity.Name}'...");
        // The action runs under the caller's access token, and the original identity returns
        // afterwards; the closing log line is skipped when the action throws.
        WindowsIdentity.RunImpersonated(windowsIdentity.AccessToken, action);
        log.Debug($"Impersonation reverted.");
    }

    private class SncGuard : IDisposable
    {
        /// <summary>
        /// Named system mutex held from Acquire until Dispose.
        /// </summary>
        private readonly Mutex m;

        public SncGuard(Mutex m) => this.m = m;

        public void RunWithTimeout(Action a)
        {
            ExceptionDispatchInfo error = null;
            // Exceptions from the action are captured on the worker thread and rethrown on the
            // caller's thread with their original stack.
            var thread = new Thread(() =>
            {
                try { a.Invoke(); }
                catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
            }) { IsBackground = true };
            // As a background thread it does not keep the process alive if it is still running
            // after a timeout.
            thread.Start();
            // After 15 seconds without completion a TimeoutException is thrown, while the worker
            // may still be running.
            if (!thread.Join(TimeSpan.FromSeconds(15)))
            {
                throw new TimeoutException("Opening SNC connection timed out.");
            }
            error?.Throw();
        }

        /// <summary>
        ///     Obtains a lock for SNC connection attempts. Keep the object open until the connection is established.
        /// </summary>
        /// <exception cref="TimeoutException"></exception>
        public static SncGuard Acquire()
        {
            // The Local\ prefix places the mutex in the current session's namespace, so attempts
            // are serialized across processes in that session.
            Mutex snc = new(false, @"Local\WellanoSoftware_SNC");
            bool acquired;
            try
            {
                // Waits up to 20 seconds for another holder to release the mutex.
                acquired = snc.WaitOne(TimeSpan.FromSeconds(20));
            }
            catch (AbandonedMutexException)
            {
                // A holder that died leaves the mutex abandoned; the calling thread now owns it.
                acquired = true;
            }

            if (!acquired)
            {
                throw new TimeoutException("Could not acquire mutex for establishing the SNC connection.");
            }

            return new(snc);
        }

        /// <summary>
        ///     Frees the lock for another SNC connection attempt
        /// </summary>
        public void Dispose()
        {
            // ReleaseMutex must run on the thread that acquired the mutex, so dispose the guard on
            // the same thread that called Acquire.
            this.m.ReleaseMutex();
            this.m.Dispose();
        }
    }
}
