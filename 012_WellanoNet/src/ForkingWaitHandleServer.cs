/*
 * Hosts the forking TCP server under the control of two named events. It logs to a file and the
 * console, asks the subclass for the port, signals the started event once listening begins and
 * stops when the stop event is set. Processes started for clients go into Job, which is created
 * once per instance. Failures before a logger exists go to the Windows event log and end the
 * process; later failures are logged under the subclass's LogSource.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Logging;
using Wellano.Persistence.PathMappings.Collections;
using Wellano.Win32;

namespace Wellano.Net {
	public abstract class ForkingWaitHandleServer {
		public Job Job { get; } = Job.Create();
		protected abstract string LogSource { get; }
		protected abstract Task<ushort> GetPortAsync(LoggerBase logger, ServerPathMappings serverPathMappings, string tlsSettingsPath, CancellationToken cancellationToken);
		/// <summary>
		/// Writes the error to the application event log and exits the process with a fixed code,
		/// so it never returns to its caller.
		/// </summary>
		static void Fail(string error) {
			using (EventLog eventLog = new EventLog { Source = ".NET Runtime" }) {
				eventLog.WriteEntry(error, EventLogEntryType.Error, eventID: 0x402);
				Environment.Exit(0x42b);
			}
		}
		static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e) {
			Fail(e.ExceptionObject.ToString());
		}
		LoggerBase StartLogger(ServerPathMappings pathMappings) {
			LoggerTextFile textFileLogger = new LoggerTextFile(pathMappings.LogsListener.BaseDirectory);
			LoggerBase multi = new LoggerMultiSplitting(new LoggerBase[] {
				textFileLogger,
				new LoggerConsole()
			});
			// The file logger starts first so that its start time can be passed to the combined
			// logger.
			textFileLogger.StartWithNewFile();
			DateTime utcStartedAt = textFileLogger.UtcStartedAt;
			multi.Start(ref utcStartedAt);
			return multi;
		}
		protected ForkingWaitHandleServer() { }
		public async Task RunAsync(ServerPathMappings serverPathMappings, string tlsSettingsPath, string startedEventName, string stopRequestedEventName, string exePath, CancellationToken cancellationToken) {
			void SignalStarted() {
				using (EventWaitHandle startedEvent = EventWaitHandle.OpenExisting(startedEventName)) {
					startedEvent.Set();
				}
			}
			AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
			LoggerBase logger;
			try {
				logger = StartLogger(serverPathMappings);
			} catch (Exception error) {
				Fail(error.ToString());
				// Fail exits the process; the return lets the compiler treat logger as assigned
				// below.
				return;
			}
			try {
				ushort port = await GetPortAsync(logger, serverPathMappings, tlsSettingsPath, cancellationToken);
				using EventWaitHandle stopRequestedEvent = EventWaitHandle.OpenExisting(stopRequestedEventName);
				using CancellationTokenSource stopTokenSource = new CancellationTokenSource();
				// Any exception from Cancel, including one from callbacks registered on the token,
				// is dropped here.
				void Stop() {
					try {
						stopTokenSource.Cancel();
					} catch { }
				}
				WaitHandle stopRequestedHandle = stopRequestedEvent;
				using WaitRegistration stopRequestedCallback = WaitRegistration.Add(ref stopRequestedHandle, Stop);
				try {
					await ForkingTcpServer.Run(logger, port, SignalStarted, exePath, Job, stopTokenSource.Token);
				} catch (TaskCanceledException) { }
			} catch (Exception error) {
				string logSource = LogSource;
				logger.WithSource(ref logSource).Err(error);
			}
		}
	}
}
