using System.IO;

using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings;

namespace Wellano.Persistence.PathMappings.Collections
{
	public readonly struct ServerPathMappings : IServerPathMappings
	{
		public string                        Name          { get; }
		public string                        General       { get; }
		public string                        Permission    { get; }
		
		/// <summary>
		/// Worker and listener logs are separate timestamped file sets.
		/// </summary>
		public TimestampFilePathMapping LogsWorker { get; }
		public TimestampFilePathMapping LogsListener { get; }

		public UserPathMapping               Users         { get; }

		string IServerPathMappings.ServerName => Name;

		/// <summary>
		/// A server keeps its settings in "servers/&lt;name&gt;" below the config directory and its
		/// listener and worker logs in "servers/&lt;name&gt;/listener" and ".../worker" below the logs
		/// directory.
		/// </summary>
		public ServerPathMappings(string name, string configDirectory, string logsDirectory)
		{
			Name = name;
			var config = Path.Combine(configDirectory, "servers", name);
			General = Path.Combine(config, "general.json");
			Permission = Path.Combine(config, "permission.json");
			var logs = Path.Combine(logsDirectory, "servers", name);
			LogsListener = new TimestampFilePathMapping(Path.Combine(logs, "listener"), ".log");
			LogsWorker = new TimestampFilePathMapping(Path.Combine(logs, "worker"), ".log");
			Users = new UserPathMapping(configDirectory);
		}
	}
}
