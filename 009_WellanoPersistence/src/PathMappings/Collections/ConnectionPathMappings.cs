using System.IO;

using Wellano.Persistence.Core;

namespace Wellano.Persistence.PathMappings.Collections
{
	/// <summary>
	/// The content model of the "connections" config directory: one directory per connection
	/// holding its general settings, permission, definition, encrypted secrets and a legacy
	/// password.
	/// </summary>
	public sealed class ConnectionPathMappings
	{
		public DirectoryPathMapping                  Config         { get; }
		public FileInDirectoryPathMapping<ValidPath> General        { get; }
		public FileInDirectoryPathMapping<ValidPath> Permission     { get; }
		public FileInDirectoryPathMapping<ValidPath> Definition     { get; }
		public FileInDirectoryPathMapping<ValidPath> Secrets        { get; }
		public FileInDirectoryPathMapping<ValidPath> LegacyPassword { get; }

		public ConnectionPathMappings(string configDirectory)
		{
			Config         = new DirectoryPathMapping(Path.Combine(configDirectory, "connections"));
			General        = new(Config, "general.json");
			Permission     = new(Config, "permission.json");
			Definition     = new(Config, "definition.json");
			Secrets        = new(Config, "secrets.json");
			LegacyPassword = new(Config, "password.json");
		}
	}
}
