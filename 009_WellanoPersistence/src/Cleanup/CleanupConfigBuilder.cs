/*
 * Collects the parts of a CleanupConfig through chained calls and creates it with Build. Servers
 * and log mappings accumulate across calls, while the extraction mapping and the extra step keep
 * only the last value set.
 */
using System;
using System.Collections.Generic;
using Wellano.Logging;
using Wellano.Persistence.PathMappings;
using Wellano.Persistence.PathMappings.Collections;

namespace Wellano.Persistence.Cleanup;

public class CleanupConfigBuilder
{
	private readonly string mutexName;
	private readonly ILog logger;
	private readonly List<ServerCleanupConfig> servers = new();
	private (TimeSpan, IExtractionPathMappings)? extractionsMappings;
	private readonly List<(TimeSpan, IPathMapping<Core.ValidLogPath>)> logs = new();
	private Action<CleanupConfig>? additionalCleanupCallback;

	public CleanupConfigBuilder(string mutexName, ILog log)
	{
		this.mutexName = mutexName;
		this.logger = log;
	}

	public CleanupConfigBuilder WithExtractions(IExtractionPathMappings extractions, TimeSpan maxAge)
	{
		// Replaces any earlier call, since only one extraction mapping is supported.
		this.extractionsMappings = (maxAge, extractions);
		return this;
	}

	public CleanupConfigBuilder WithLogs(IPathMapping<Core.ValidLogPath> log, TimeSpan maxAge)
	{
		this.logs.Add((maxAge, log));
		return this;
	}

	public CleanupConfigBuilder WithServer(ServerCleanupConfig server)
	{
		this.servers.Add(server);
		return this;
	}

	public CleanupConfigBuilder WithAdditionalSteps(Action<CleanupConfig> callback)
	{
		// Replaces any earlier callback rather than chaining them.
		this.additionalCleanupCallback = callback;
		return this;
	}

	/// <summary>
	/// The config receives these same list instances, so servers or logs added to the builder after
	/// Build also show up in the built config.
	/// </summary>
	public CleanupConfig Build() => new(
		this.mutexName,
		this.logger,
		this.extractionsMappings,
		this.servers,
		this.logs,
		this.additionalCleanupCallback);
}
