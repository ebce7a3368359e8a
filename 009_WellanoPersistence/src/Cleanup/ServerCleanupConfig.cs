/*
 * Describes one server's cleanup: its listener and worker log mappings, an age limit, and a source
 * for the server's start time. That start time is read from a timestamp file in the listener log
 * directory.
 */
using System;
using System.Globalization;
using System.IO;
using Wellano.Common;
using Wellano.Persistence.PathMappings;
using Wellano.Persistence.PathMappings.Collections;

namespace Wellano.Persistence.Cleanup;

public sealed class ServerCleanupConfig
{
	public string Name { get; }
	public IPathMapping<Core.ValidLogPath> LogsListener { get; }
	public IPathMapping<Core.ValidLogPath> LogsWorker { get; }
	public TimeSpan MaxLogAge { get; }
	public IServerStartTimeProvider StartTimeProvider { get; }

	/// <summary>
	/// The worker mapping comes before the listener mapping here, the reverse of the property
	/// order.
	/// </summary>
	public ServerCleanupConfig(
		string name,
		IPathMapping<Core.ValidLogPath> logsWorker,
		IPathMapping<Core.ValidLogPath> logsListener,
		IServerStartTimeProvider startTimeProvider,
		TimeSpan maxLogAge)
	{
		this.Name = name;
		this.LogsListener = logsListener;
		this.LogsWorker = logsWorker;
		this.StartTimeProvider = startTimeProvider;
		this.MaxLogAge = maxLogAge;
	}
		
	public static ServerCleanupConfig FromServerPathMappings(
		ServerPathMappings mappings,
		TimeSpan maxAge)
	{
		return new ServerCleanupConfig(
			mappings.Name,
			mappings.LogsWorker,
			mappings.LogsListener,
			new ServerStartTimeProvider(mappings.LogsListener.BaseDirectory),
			maxAge);
	}
}

public class ServerStartTimeProvider : IServerStartTimeProvider
{
	private readonly string baseDirectory;

	public ServerStartTimeProvider(string baseDirectory)
	{
		if (string.IsNullOrEmpty(baseDirectory))
		{
			throw new ArgumentNullOrEmptyException(nameof(baseDirectory));
		}

		this.baseDirectory = baseDirectory;
	}
		
	public DateTime? GetStartedAt()
	{
		// Format: eight date digits, 'T', six time digits, a dot, three millisecond digits, then a
		// literal 'Z'; other content makes ParseExact throw FormatException.
		var file = Path.Combine(this.baseDirectory, "_started_at.txt");
		if (!File.Exists(file))
		{
			// Null makes Cleanup skip correcting run states.
			return null;
		}

		const DateTimeStyles style = DateTimeStyles.AssumeUniversal;
		// AssumeUniversal with ToUniversalTime gives a UTC DateTime, matching the UTC timestamps
		// in log names.
		return DateTime.ParseExact(File.ReadAllText(file), "yyyyMMdd'T'HHmmss'.'fff'Z'", CultureInfo.InvariantCulture, style).ToUniversalTime();
	}
}
