/*
 * Holds the settings for one cleanup pass: mutex name, logger, optional extraction mapping with
 * its age limit, server configs, extra log mappings and an optional extra step.
 */
using System;
using System.Collections.Generic;
using Wellano.Common;
using Wellano.Logging;
using Wellano.Persistence.PathMappings;
using Wellano.Persistence.PathMappings.Collections;

namespace Wellano.Persistence.Cleanup;

public sealed class CleanupConfig
{
	private readonly Action<CleanupConfig>? cleanAdditionalItemsAction;

	public ILog Logger { get; }
	public string MutexName { get; }
	public (TimeSpan MaxAge, IExtractionPathMappings ExtractionMapping)? Extractions { get; }
	public IEnumerable<ServerCleanupConfig> Servers { get; }
	public IEnumerable<(TimeSpan MaxAge, IPathMapping<Core.ValidLogPath> LogMapping)> Logs { get; }

	internal CleanupConfig(
		string mutexName,
		ILog logger,
		(TimeSpan, IExtractionPathMappings)? extractions,
		IEnumerable<ServerCleanupConfig> servers,
		IEnumerable<(TimeSpan, IPathMapping<Core.ValidLogPath>)> logs,
		Action<CleanupConfig>? cleanAdditional)
	{
		// The mutex name is checked here rather than in the builder, so Build throws on an empty
		// one.
		if (string.IsNullOrEmpty(mutexName))
		{
			throw new ArgumentNullOrEmptyException(nameof(mutexName));
		}
		this.Logger = logger;
		this.MutexName = mutexName;
		this.Extractions = extractions;
		this.Servers = servers;
		this.Logs = logs;
		this.cleanAdditionalItemsAction = cleanAdditional;
	}

	public void InvokeCleanAdditional()
	{
		// Receives this config, so the extra step can reuse its logger and mappings; does nothing
		// when none was set.
		this.cleanAdditionalItemsAction?.Invoke(this);
	}

	/// <summary>
	/// Logs at Debug level with the source "Cleanup".
	/// </summary>
	public void Log(string message) => this.Logger.WithSource(nameof(Cleanup)).FormatAndLog(LogLevel.Debug, message);
}
