using System;
using System.Collections.Generic;
using System.IO;

using Wellano.Common;
using Wellano.Logging;
using Wellano.Persistence.Core;

namespace Wellano.Persistence.PathMappings
{
	public abstract class PathMapping< T > : IPathMapping< T > where T: ValidPathBase, new()
	{
		public abstract string              ToPath(ValidPathBase path);
		public abstract IEnumerable<string> GetAllPaths(ValidPath? baseDir);
		public abstract IEnumerable<string> GetAllPathsRecursive(ValidPath? baseDir);

		public string BaseDirectory       { get; }
		internal int    BaseDirectoryLength { get; }

		internal PathMapping(string baseDirectory)
		{
			// A relative base would make the prefix checks in ToName depend on the current
			// directory.
			if (!Path.IsPathRooted(baseDirectory))
			{
				throw new ArgumentException("absolute path required", nameof(baseDirectory));
			}

			BaseDirectory       = baseDirectory;
			BaseDirectoryLength = BaseDirectory.Length;

			// The trailing separator is needed so that StartsWith and Substring in ToName cut
			// cleanly at a segment boundary.
			if (Path.DirectorySeparatorChar != BaseDirectory[BaseDirectoryLength-1])
			{
				// ensure that the base path always ends in DirectorySeparatorChar
				BaseDirectory       = BaseDirectory + Path.DirectorySeparatorChar;
				BaseDirectoryLength = BaseDirectory.Length;
			}
		}

		/// <summary>
		/// Allows only ASCII letters, digits, '_' and '-'; this also excludes separators and dots,
		/// which ToName would misread.
		/// </summary>
		public virtual void CheckName(in string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentNullOrEmptyException(nameof(name));
			}

			int length = name.Length;

			for (int i = 0; i < length; ++i)
			{
				char c = name[i];

				if ('a' > c || c > 'z')
				{
					if ('A' > c || c > 'Z')
					{
						if ('0' > c || c > '9')
						{
							if (   '_' != c
								&& '-' != c)
							{
								throw new ArgumentOutOfRangeException(nameof(name), name, FormattableString.Invariant($"Character '{c}' is not allowed"));
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the name corresponding to the given path by truncating the basedir of that path and the file suffix for files.
		/// Caution: the path must be normalized.
		/// </summary>
		public T ToName(in string path)
		{
			if (path.StartsWith(BaseDirectory))
			{
				int lastIndex = 0;

				// Scans backwards for the last '.' of the final segment; a separator reached first
				// means no suffix.
				for (int i = path.Length-1; i >= 0; i--)
				{
					if (path[i] == '.')
					{
						lastIndex = i;
						break;
					}

					if (path[i] == Path.DirectorySeparatorChar)
					{
						lastIndex = -1;
						break;
					}
				}

				// Example: "<base>x/run1.log" has a suffix length of 4, giving the name segments
				// "x" and "run1".
				int suffixLength = lastIndex >= 0 ? path.Length - lastIndex : 0;

				string name = path.Substring(BaseDirectoryLength, path.Length - BaseDirectoryLength - suffixLength);
				return NewName(name.Split(Path.DirectorySeparatorChar));
			}

			throw new ArgumentException($"Invalid path.", nameof(path));
		}

		public IEnumerable< T > GetAllNames(ILog logger)
		{
			return GetAllNames(logger, null);
		}

		public IEnumerable< T > GetAllNames(ILog logger, ValidPath? baseDir)
		{
			foreach (string path in GetAllPaths(baseDir))
			{
				T name;

				try
				{
					name = ToName(path);
				}
				catch (Exception exc)
				{
					logger.Log(DateTime.UtcNow, nameof(PathMapping<T>), LogLevel.Error, exc.ToString());
					continue;
				}

				yield return name;
			}
		}
		public IEnumerable< T > GetAllNamesRecursive(ILog logger)
		{
			return GetAllNamesRecursive(logger, null);
		}

		/// <summary>
		/// Gets all names in <paramref name="baseDir"/> and its subdirs. (baseDir is relative to the basedir of this instance).
		/// </summary>
		/// <param name="baseDir">May be null in order to start at the top.</param>
		public IEnumerable< T > GetAllNamesRecursive(ILog logger, ValidPath? baseDir)
		{
			foreach (string path in GetAllPathsRecursive(baseDir))
			{
				T name;

				try
				{
					name = ToName(path);
				}
				catch (Exception exc)
				{
					logger.Log(DateTime.UtcNow, nameof(PathMapping<T>), LogLevel.Error, exc.ToString());
					continue;
				}

				yield return name;
			}
		}

		protected T NewName(string name)
		{
			return ValidPath.NewName< T >(name);
		}

		protected T NewName(string[] segments)
		{
			return ValidPath.NewName< T >(segments);
		}

		public void Delete(string name)
		{
			var validPath = NewName(name);

			Delete(validPath);
		}

		public virtual void Delete(T path)
		{
			var fullPath = ToPath(path);

			IoHelper.DeleteFileRetry(fullPath);
		}

		/// <summary>
		/// Copies the file of an existing name to a new name; a missing file is skipped unless it
		/// must exist. An existing target is not overwritten.
		/// </summary>
		public virtual void Clone(T existingPath, T newPath, bool mustExist)
		{
			var source = ToPath(existingPath);
			if (!mustExist && !File.Exists(source))
			{
				return;
			}

			var target = ToPath(newPath);
			Directory.CreateDirectory(Path.GetDirectoryName(target)!);
			File.Copy(source, target, overwrite: false);
		}
	}
}
