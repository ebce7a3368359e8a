/*
 * Starts a cleaner executable as a child process without a window and forwards its standard error
 * through ConsoleHelper on a background thread. One method discards the process; the other hands
 * it to the caller, who then owns it.
 */
using System.Diagnostics;
using System.IO;
using System.Threading;
using Wellano.Common;

namespace Wellano.Persistence.Cleanup;

public class CleanupProcess
{
	public static void FireAndForgetWithJob(string cleanerExeName)
	{
		var si = new ProcessStartInfo(cleanerExeName) { UseShellExecute = false, CreateNoWindow = true, RedirectStandardError = true };
		// Starting happens on the thread too, so a start failure is not reported to the caller.
		new Thread(() =>
		{
			// Disposed once RedirectToError returns.
			using var serviceProcess = Process.Start(si);
			if (serviceProcess == null)
			{
				return;
			}

			ConsoleHelper.RedirectToError(serviceProcess.StandardError);
		}) { IsBackground = true }.Start();			
	}

	public static Process SpawnWithRedirectedStdErr(string cleanerExeName)
	{
		var si = new ProcessStartInfo(cleanerExeName) { UseShellExecute = false, CreateNoWindow = true, RedirectStandardError = true };
		var serviceProcess = Process.Start(si) ?? throw new IOException("Could not spawn process.");
		// A background thread does not keep the application alive, so forwarding may stop when the
		// host exits.
		new Thread(() => ConsoleHelper.RedirectToError(serviceProcess.StandardError)) { IsBackground = true }.Start();
		return serviceProcess;
	}
}
