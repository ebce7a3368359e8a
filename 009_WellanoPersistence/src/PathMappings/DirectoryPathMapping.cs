/*
 * Maps names to directories below a base directory and offers listing, creating, moving and
 * deleting of them. A directory that holds files is treated as an entity, and one without files
 * counts as a grouping subdirectory. IsSubdirectory draws that line, and the move methods and
 * GetAllSubDirs rely on it. A path is built by appending the name's path form to BaseDirectory,
 * which PathMapping always ends with a separator.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Wellano.Persistence.Core;

namespace Wellano.Persistence.PathMappings
{
	public class DirectoryPathMapping(in string baseDirectory) : PathMapping<ValidPath>(baseDirectory), IDirectoryPathMapping
	{
		public override string ToPath(ValidPathBase path) => Path.Combine(BaseDirectory, path.ToStringPath());

		/// <summary>
		/// Only an empty directory is removed. A directory with entries is left in place without an
		/// error, and a missing one is ignored, so callers delete the files inside first.
		/// </summary>
		public override void Delete(ValidPath path)
		{
			var fullPath = ToPath(path);

			try
			{
				if (Directory.EnumerateFileSystemEntries(fullPath).Any())
				{
					return;
				}

				Directory.Delete(fullPath);
			}
			catch (DirectoryNotFoundException)
			{
				// okay
			}
		}

		public override void Clone(ValidPath existingPath, ValidPath newPath, bool mustExist) => throw new NotSupportedException();

		/// <summary>
		/// baseDir is relative to BaseDirectory. Returns the full paths of the direct child
		/// directories only, or an empty array when the directory does not exist.
		/// </summary>
		public override IEnumerable<string> GetAllPaths(ValidPath? baseDir)
		{
			var enumerateDir = baseDir is null ? BaseDirectory : Path.Combine(BaseDirectory, baseDir.ToStringPath());

			if (Directory.Exists(enumerateDir))
			{
				return Directory.EnumerateDirectories(enumerateDir);
			}

			var names = Array.Empty<string>();
			return names;
		}

		public override IEnumerable<string> GetAllPathsRecursive(ValidPath? baseDir)
		{
			var enumerateDir = baseDir is null ? BaseDirectory : Path.Combine(BaseDirectory, baseDir.ToStringPath());

			if (Directory.Exists(enumerateDir))
			{
				return Directory.EnumerateDirectories(enumerateDir, "*", SearchOption.AllDirectories);
			}

			var names = Array.Empty<string>();
			return names;
		}

		/// <summary>
		/// Yields each directory at any depth that holds no files, turned back into a name by
		/// cutting off the BaseDirectory prefix. For example, base "/cfg/users/" and
		/// "/cfg/users/a/b" give the segments "a" and "b". A directory that holds only
		/// subdirectories also counts, so intermediate levels appear too.
		/// </summary>
		public virtual IEnumerable<ValidPath> GetAllSubDirs()
		{
			if (Directory.Exists(BaseDirectory))
			{
				var dirs = Directory.EnumerateDirectories(BaseDirectory, "*", SearchOption.AllDirectories);

				foreach (var path in dirs)
				{
					if (!Directory.EnumerateFiles(path).Any())
					{
						var subPath = path.Substring(BaseDirectoryLength).Split(Path.DirectorySeparatorChar);
						yield return ValidPath.FromRawSegments(subPath);
					}
				}
			}
		}

		/// <summary>
		/// baseDir is used as a full path here, not a relative one. Names are still cut at
		/// BaseDirectoryLength, so the directory searched is expected to lie below BaseDirectory.
		/// </summary>
		public IEnumerable<ValidPath> GetAllSubDirs(string? baseDir)
		{
			if (Directory.Exists(BaseDirectory))
			{
				var dirs = Directory.EnumerateDirectories(baseDir ?? BaseDirectory, "*", SearchOption.AllDirectories);

				foreach (var path in dirs)
				{
					if (!Directory.EnumerateFiles(path).Any())
					{
						var subPath = path.Substring(BaseDirectoryLength).Split(Path.DirectorySeparatorChar);
						yield return ValidPath.FromRawSegments(subPath);
					}
				}
			}
		}

		/// <summary>
		/// The source must hold files (an entity), and the target must not exist yet. A source
		/// without files throws instead of moving.
		/// </summary>
		public virtual void MoveEntity(ValidPath source, ValidPath target)
		{
			var sourcePath = ToPath(source);

			if (IsSubdirectory(sourcePath))
			{
				throw new InvalidOperationException("The source was expected to be an extraction.");
			}

			var targetPath = ToPath(target);

			if (Directory.Exists(targetPath))
			{
				throw new InvalidOperationException("Cannot move to an existing directory.");
			}

			Directory.Move(sourcePath, targetPath);
		}

		/// <summary>
		/// The delete is not recursive, so a directory that still has entries makes
		/// Directory.Delete throw.
		/// </summary>
		public virtual void DeleteSubdirectory(ValidPath dir)
		{
			var path = ToPath(dir);
			if (Directory.Exists(path))
			{
				Directory.Delete(path, recursive: false);
			}
		}

		public virtual void CreateSubdirectory(ValidPath dir)
		{
			var path = GetFullPathIfNotExists(dir);
			Directory.CreateDirectory(path);
		}

		/// <summary>
		/// Works the other way round from MoveEntity: the source must hold no files, and the target
		/// must not exist yet.
		/// </summary>
		public virtual void MoveSubdirectory(ValidPath source, ValidPath target)
		{
			var sourcePath = GetFullPathIfSubdirectory(source);
			var targetPath = GetFullPathIfNotExists(target);
			Directory.Move(sourcePath, targetPath);
		}

		private string GetFullPathIfNotExists(ValidPath dir)
		{
			var path = ToPath(dir);
			if (Directory.Exists(path))
			{
				throw new InvalidOperationException("The directory does already exist.");
			}

			return path;
		}

		private string GetFullPathIfSubdirectory(ValidPath dir)
		{
			var path = ToPath(dir);

			if (!IsSubdirectory(path))
			{
				throw new InvalidOperationException("Cannot create a subdirectory in an entity directory.");
			}

			return path;
		}

		private string GetFullPathIfIsEmpty(ValidPath dir)
		{
			var path = ToPath(dir);
			if (Directory.EnumerateFileSystemEntries(path).Any())
			{
				throw new InvalidOperationException("Cannot delete the directory. It is not empty.");
			}

			return path;
		}

		/// <summary>
		/// For a path that does not exist, EnumerateFiles throws DirectoryNotFoundException instead
		/// of returning a result.
		/// </summary>
		private static bool IsSubdirectory(string path) => !Directory.EnumerateFiles(path).Any();
	}
}
