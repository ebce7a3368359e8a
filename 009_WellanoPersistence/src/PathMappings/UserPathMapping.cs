/*
 * Uses the same layout as UserPathMappings: one directory per user below "users" in the config
 * directory, holding general.json and credentials.json. This struct deletes by a plain string
 * name.
 */
using System.IO;
using Wellano.Persistence.Core;

namespace Wellano.Persistence.PathMappings
{
	public readonly struct UserPathMapping
	{
		public DirectoryPathMapping                  Config      { get; }
		public FileInDirectoryPathMapping<ValidPath> General     { get; }
		public FileInDirectoryPathMapping<ValidPath> Credentials { get; }

		/// <summary>
		/// Each user is a directory below "users" in the config directory.
		/// </summary>
		public UserPathMapping(string configDirectory)
		{
			Config = new DirectoryPathMapping(Path.Combine(configDirectory, "users"));
			General = new(Config, "general.json");
			Credentials = new(Config, "credentials.json");
		}

		/// <summary>
		/// Each string call is turned into a ValidPath through NewName. The files go before the
		/// directory, because a directory that still has entries is left in place.
		/// </summary>
		public void Delete(string name)
		{
			Credentials.Delete(name);
			General.Delete(name);
			Config.Delete(name);
		}
	}
}
