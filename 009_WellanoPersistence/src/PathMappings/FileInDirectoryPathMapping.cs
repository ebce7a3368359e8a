/*
 * Maps a name to one fixed file inside the directory that a DirectoryPathMapping gives for that
 * name, for example "<base>/<name>/general.json". Listing goes through the directory mapping and
 * keeps only the directories that contain the file. The paths it yields are therefore directories,
 * not files.
 */
using System.Collections.Generic;
using System.IO;

using Wellano.Persistence.Core;

namespace Wellano.Persistence.PathMappings
{
	public sealed class FileInDirectoryPathMapping< T > : PathMapping< T > where T: ValidPathBase, new()
	{
		private readonly string  fileName;
		private readonly int     fileNameLength;
		private readonly DirectoryPathMapping   directoryPathMapping;

		public FileInDirectoryPathMapping(in DirectoryPathMapping directoryPathMapping, in string fileName) : base(directoryPathMapping.BaseDirectory)
		{
			this.directoryPathMapping     = directoryPathMapping;
			this.fileName                 = fileName;
			this.fileNameLength           = this.fileName.Length;
		}

		public override string ToPath(ValidPathBase path) => Path.Combine(directoryPathMapping.ToPath(path), fileName);

		/// <summary>
		/// Only a missing directory is caught here. Any other failure from IoHelper.DeleteFileRetry
		/// reaches the caller.
		/// </summary>
		public override void Delete(T path)
		{
			try
			{
				Common.IoHelper.DeleteFileRetry(ToPath(path));
			}
			catch (DirectoryNotFoundException)
			{
				// okay
			}
		}

		/// <summary>
		/// Yields the directory path rather than the file path, so that ToName can turn it back
		/// into the name the directory mapping gave it.
		/// </summary>
		public override IEnumerable<string> GetAllPaths(ValidPath? baseDir)
		{
			foreach (var dir in directoryPathMapping.GetAllPaths(baseDir))
			{
				if (File.Exists(Path.Combine(dir, fileName)))
				{
					yield return dir;
				}
			}
		}

		public override IEnumerable<string> GetAllPathsRecursive(ValidPath? baseDir)
		{
			foreach (var dir in directoryPathMapping.GetAllPathsRecursive(baseDir))
			{
				if (File.Exists(Path.Combine(dir, fileName)))
				{
					yield return dir;
				}
			}
		}
	}
}
