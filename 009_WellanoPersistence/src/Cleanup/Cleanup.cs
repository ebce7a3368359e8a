/*
 * Deletes expired extraction run logs, server logs and general logs, and marks interrupted runs as
 * killed. One pass is serialized across processes by a named mutex. Extraction runs come first,
 * then each server's listener and worker logs, then the extra log mappings, and finally an
 * optional callback. Ages are measured from the supplied now against the UTC timestamps in log
 * names, so now is expected in UTC.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Wellano.Persistence.Cleanup;

public sealed class Cleanup
{
	private readonly DateTime now;
	private readonly CleanupConfig cleanupConfig;

	private Cleanup(CleanupConfig cleanupConfig, DateTime now)
	{
		this.cleanupConfig = cleanupConfig;
		this.now = now;
	}

	public static void CleanAll(CleanupConfig config, DateTime now)
	{
		var cleanup = new Cleanup(config, now);
		cleanup.CleanAll();
	}

	private void CleanAll()
	{
		// The mutex is named, so other processes using the same MutexName share it.
		using var mutex = new Mutex(false, this.cleanupConfig.MutexName);
		// Do not even try to wait
		if (!AcquireMutex(mutex))
		{
			this.cleanupConfig.Log("Looks like another cleaning process is running. Going back to sleep");
			return;
		}

		try
		{
			// Only the first server's start time is used for every extraction; it is null when
			// there are no servers or the start file is absent.
			var serverStart = this.cleanupConfig.Servers.FirstOrDefault()?.StartTimeProvider.GetStartedAt();

			// Important: The tasks are handled *synchronously*
			CleanExtractionLogs(serverStart).Wait();

			foreach (var server in this.cleanupConfig.Servers)
			{
				// For example, with now at 10:00 and MaxLogAge of 2 hours, the cutoff is 08:00,
				// and only logs named earlier than 08:00 are deleted.
				var minLogListenerCreationDate = this.now - server.MaxLogAge;
				this.cleanupConfig.Log($"Starting to clean '{server.Name}' " +
									   $"server logs in created before {minLogListenerCreationDate}...");
				DeleteOldServerLogs(server, minLogListenerCreationDate);
			}

			foreach (var logItem in this.cleanupConfig.Logs)
			{
				var (maxAge, logMapping) = logItem;
				var minCreationDate = this.now - maxAge;
				DeleteOldLogs(logMapping, minCreationDate);
			}

			this.cleanupConfig.InvokeCleanAdditional();
		}
		finally
		{
			// Runs even if a step throws, because this thread owns the mutex after AcquireMutex
			// returned true.
			mutex.ReleaseMutex();
		}
	}

	/// <summary>
	/// A zero timeout returns at once; an abandoned mutex is taken over and counts as acquired.
	/// </summary>
	private static bool AcquireMutex(Mutex mutex)
	{
		try
		{
			return mutex.WaitOne(0);
		}
		catch (AbandonedMutexException)
		{
			// The calling thread now owns the mutex.
			return true;
		}
	}

	private async Task CleanExtractionLogs(DateTime? serverStart)
	{
		if (!this.cleanupConfig.Extractions.HasValue)
		{
			return;
		}

		var (minAge, extractions) = this.cleanupConfig.Extractions.Value;
		var minCreationTime = this.now - minAge;
		this.cleanupConfig.Log($"Starting to clean extraction logs before {minCreationTime}...");
		var statisticsStore = extractions.NewStatisticsStore(this.cleanupConfig.Logger);
		// Runs are processed one extraction at a time, each awaited before the next.
		foreach (var extractionName in extractions.Logs.GetAllNames(this.cleanupConfig.Logger))
		{
			await DeleteOldRunsAsync(extractions, extractionName, serverStart, statisticsStore, minCreationTime, CancellationToken.None);
		}
	}

	private async Task DeleteOldRunsAsync(
		PathMappings.Collections.IExtractionPathMappings extractions,
		Core.ValidPath extractionName,
		DateTime? serverStartedAt,
		Monitoring.IStatisticsStore store,
		DateTime minCreationTime,
		CancellationToken cancellationToken)
	{
		var runs = extractions.GetRunsPathMapping(extractionName);
		var logsMapping = extractions.GetLogsPathMapping(extractionName);
		int logsDeleted = 0;
		int runsCorrected = 0;
		int logsFailedToDelete = 0;
		// We need to sort them - otherwise, errant run entries will artificially extend the logs remaining period
		var allLogs = runs.GetAllNamesRecursive(this.cleanupConfig.Logger)
			.OrderByDescending(r => r.GetUtcDateTime())
			.ToArray();
		// For example, runs 3, 10 and 12 days old with a 7-day age limit: index 0 (3 days) is
		// kept, and the other two are deleted. A lone 30-day-old run would also be kept.
		for (int i = 0; i < allLogs.Length; ++i)
		{
			var name = allLogs[i];
			// We always keep the most recent run log
			if (i != 0 && name.GetUtcDateTime() < minCreationTime)
			{
				try
				{
					// The run entry is deleted before its log, so an IOException from the log
					// delete leaves the run gone but counts as a failure; other exception types
					// propagate.
					runs.Delete(name);
					logsMapping.Delete(name);
					logsDeleted++;
					continue;
				}
				catch (IOException)
				{
					logsFailedToDelete++;
					continue;
				}
			}
			// Otherwise, we still might want to fix the run's .stats entry.
			// Only correct runs from the previous server run. Otherwise, we might report a still-running run as killed
			if (!serverStartedAt.HasValue)
			{
				continue;
			}

			var serverStart = serverStartedAt.GetValueOrDefault();
			try
			{
				// Errors while correcting one run are logged so the remaining runs are still
				// processed.
				var couldCorrect = await CorrectRunState(serverStart, extractionName, name, store, cancellationToken);
				if (couldCorrect)
				{
					runsCorrected++;
				}
			}
			catch (Exception ex)
			{
				this.cleanupConfig.Logger.Log(
					"Cleanup",
					ex,
					$"Could not correct invalid state for run `{name.ToStringPath()}`");
			}
		}

		if (logsDeleted > 0)
		{
			this.cleanupConfig.Log($"Deleted {logsDeleted} logs in `{logsMapping.BaseDirectory}`");
		}

		if (logsFailedToDelete > 0)
		{
			this.cleanupConfig.Log($"Failed to delete {logsFailedToDelete} logs in `{logsMapping.BaseDirectory}`");
		}

		if (runsCorrected > 0)
		{
			this.cleanupConfig.Log($"Corrected {runsCorrected} run states in `{runs.BaseDirectory}`");
		}
	}

	private static async Task<bool> CorrectRunState(DateTime startTime,
		Core.ValidPath extractionName,
		Core.ValidLogPath runName,
		Monitoring.IStatisticsStore store,
		CancellationToken cancellationToken)
	{
		var runRef = extractionName.WithLog(runName);
		var runRes = await store.TryGetAsync(runRef, cancellationToken);
		// A missing stats entry means there is nothing to correct.
		if (runRes is not { } statRes)
		{
			return false;
		}

		var stats = statRes.Content;
		// If the run never reached a final state, but has started before the server start, we know the run has been killed
		if ((stats.State != Monitoring.RunState.FinishedErrors &&
		     stats.State != Monitoring.RunState.FinishedNoErrors &&
		     stats.State != Monitoring.RunState.Cancelled) &&
		    runName.GetUtcDateTime() < startTime)
		{
			stats.SetKilled();
			await store.PutAsync(statRes, FileMode.Truncate, cancellationToken);
			return true;
		}

		return false;
	}

	private void DeleteOldServerLogs(ServerCleanupConfig serverCleanupConfig, DateTime minCreationDate)
	{
		DeleteOldLogs(serverCleanupConfig.LogsListener, minCreationDate);
		DeleteOldLogs(serverCleanupConfig.LogsWorker, minCreationDate);
	}

	private void DeleteOldLogs(Persistence.PathMappings.IPathMapping<Core.ValidLogPath> mapping, DateTime minCreationTime)
	{
		this.cleanupConfig.Log($"Starting to clean logs created before {minCreationTime} in `{mapping.BaseDirectory}`");
		// Strictly older than the cutoff; a log exactly at minCreationTime is kept.
		var oldLogs = mapping.GetAllNames(this.cleanupConfig.Logger).Where(name => name.GetUtcDateTime() < minCreationTime);
		int count = 0;
		foreach (var oldLog in oldLogs)
		{
			try
			{
				mapping.Delete(oldLog);
				count++;
			}
			catch (Exception ex)
			{
				this.cleanupConfig.Logger.Log(
					"Cleanup",
					ex,
					$"Could not delete apparently outdated log `{oldLog.ToStringPath()}`");
			}
		}

		if (count > 0)
		{
			this.cleanupConfig.Log($"Deleted {count} logs in `{mapping.BaseDirectory}`");
		}
	}
}
