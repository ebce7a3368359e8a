/*
 * Derives the default config, logs and usage-statistics directories from the folder of the
 * executing assembly. It builds the default server mappings from the first two.
 */
using System.IO;
using System.Reflection;

using Wellano.Persistence.PathMappings.Collections;

namespace Wellano.Persistence.PathMappings
{
	public static class PathMappingHelper
	{
		/// <summary>
		/// Path.GetDirectoryName can return null. The "?? \"\"" fallbacks below then produce
		/// relative paths such as "config", and the PathMapping constructor rejects a path that is
		/// not rooted with an ArgumentException.
		/// </summary>
		public static string GetDirectoryOfExecutingAssembly() => Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

		public static string GetConfigDirectoryWhereExecutingAssembly() => Path.Combine(GetDirectoryOfExecutingAssembly() ?? "", "config");
		public static string GetLogsDirectoryWhereExecutingAssembly()   => Path.Combine(GetDirectoryOfExecutingAssembly() ?? "", "logs");
		public static string GetUsageDirectoryWhereExecutingAssembly()  => Path.Combine(GetDirectoryOfExecutingAssembly() ?? "", "usageStatistics");
		/// <summary>
		/// The segments are combined with the platform separator, so the path works on every
		/// platform.
		/// </summary>
		public static string GetTlsSettingsPathConfigServer()           => Path.Combine(GetConfigDirectoryWhereExecutingAssembly(), "server", "tls.json");

		/// <summary>
		/// The server's settings end up in "config/servers/&lt;name&gt;" and its logs in
		/// "logs/servers/&lt;name&gt;", both next to the assembly.
		/// </summary>
		public static ServerPathMappings GetDefaultServerPathMappings(string serverName)
		{
			var configDir = GetConfigDirectoryWhereExecutingAssembly();
			var logsDir   = GetLogsDirectoryWhereExecutingAssembly();

			var pathLogic = new ServerPathMappings(serverName, configDir, logsDir);
			return pathLogic;
		}
	}
}
