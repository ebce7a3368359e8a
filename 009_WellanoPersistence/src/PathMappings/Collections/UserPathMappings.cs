/*
 * Maps each user name to its own directory below "users" in the config directory, and that
 * directory holds general.json and credentials.json.
 */
using System.IO;
using Wellano.Persistence;
using Wellano.Persistence.Core;

namespace Wellano.Persistence.PathMappings.Collections
{
	public readonly struct UserPathMappings
	{
		public DirectoryPathMapping                  Config      { get; }
		public FileInDirectoryPathMapping<ValidPath> General     { get; }
		public FileInDirectoryPathMapping<ValidPath> Credentials { get; }

		/// <summary>
		/// Each user is a directory below "users" in the config directory.
		/// </summary>
		public UserPathMappings(string configDirectory)
		{
			Config = new DirectoryPathMapping(Path.Combine(configDirectory, "users"));
			General = new(Config, "general.json");
			Credentials = new(Config, "credentials.json");
		}

		/// <summary>
		/// Both files are deleted before the directory, because DirectoryPathMapping.Delete returns
		/// without deleting anything while the directory still has entries.
		/// </summary>
		public void Delete(ValidPath path)
		{
			Credentials.Delete(path);
			General.Delete(path);
			Config.Delete(path);
		}
	}
}
