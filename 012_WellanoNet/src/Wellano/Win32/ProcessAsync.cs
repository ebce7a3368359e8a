using System;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Logging;
using Wellano.Net;

namespace Wellano.Win32;

/// <summary>
/// Runs a process created through <see cref="ProcessInformation"/> to its end. Windows only.
/// </summary>
public static class ProcessAsync
{
	/// <summary>
	/// Starts the process, lets initialize work on it (for example write to its standard input),
	/// then waits for it to exit; cancellation terminates it.
	/// </summary>
	public static async Task Run(LoggerBase logger, string modulePath, string arguments, bool redirectsStandardInput, bool redirectsStandardOutput, bool redirectsStandardError, Func<ProcessInformation, CancellationToken, Task> initialize, CancellationToken cancellationToken)
	{
		using ProcessInformation process = ProcessInformation.CreateProcess(modulePath, arguments, redirectsStandardInput, redirectsStandardOutput, redirectsStandardError);
		LogWithSource log = logger.WithSource(nameof(ProcessAsync));
		log.Debug($"{modulePath} ({process.ProcessId}) started");
		TaskCompletionSource exited = new(TaskCreationOptions.RunContinuationsAsynchronously);
		WaitHandle processHandle = process.ProcessHandle;
		using WaitRegistration exit = WaitRegistration.Add(ref processHandle, () => exited.TrySetResult());
		using CancellationTokenRegistration cancel = cancellationToken.Register(() => exited.TrySetCanceled(cancellationToken));
		try
		{
			await initialize(process, cancellationToken);
			await exited.Task;
		}
		catch (OperationCanceledException)
		{
			process.Terminate(1);
			throw;
		}
		log.Debug($"{modulePath} ({process.ProcessId}) exited with code {process.GetExitCode()}");
	}
}
