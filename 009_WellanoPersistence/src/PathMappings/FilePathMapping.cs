/*
 * Maps a name to a file below a base directory by appending a fixed suffix. For example, name
 * "a/b" with ".log" gives "<base>/a/b.log". Listing returns the files that match searchPattern,
 * either in one directory or at any depth. It returns an empty sequence when the directory is
 * missing.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Wellano.Persistence.Core;

namespace Wellano.Persistence.PathMappings
{
	public class FilePathMapping< T > : PathMapping< T > where T: ValidPathBase, new()
	{
		private readonly string fileSuffix;
		private readonly int    fileSuffixLength;
		private readonly string searchPattern;

		private FilePathMapping(string baseDirectory, string fileSuffix, string searchPattern) : base(baseDirectory)
		{
			this.fileSuffix       = fileSuffix;
			this.fileSuffixLength = this.fileSuffix.Length;
			this.searchPattern    = searchPattern;
		}

		public FilePathMapping(in string baseDirectory, in string fileSuffix, in string searchPattern) : this(baseDirectory, fileSuffix, searchPattern)
		{
		}

		/// <summary>
		/// The suffix is added to the name's path form before combining, so the last segment of the
		/// name becomes the file name.
		/// </summary>
		public override string ToPath(ValidPathBase path) => Path.Combine(BaseDirectory, path.ToStringPath() + fileSuffix);

		/// <summary>
		/// searchPattern is separate from fileSuffix, so listing and ToPath agree only when the
		/// pattern matches the suffix. TimestampFilePathMapping passes "*" + suffix, for example.
		/// </summary>
		public override IEnumerable<string> GetAllPaths(ValidPath? baseDir)
		{
			var coreDir = baseDir is null ? BaseDirectory : Path.Combine(BaseDirectory, baseDir.ToStringPath());

			return Directory.Exists(coreDir) ? Directory.EnumerateFiles(coreDir, searchPattern) : Enumerable.Empty<string>();
		}

		public override IEnumerable<string> GetAllPathsRecursive(ValidPath? baseDir)
		{
			var coreDir = baseDir is null ? BaseDirectory : Path.Combine(BaseDirectory, baseDir.ToStringPath());

			return Directory.Exists(coreDir) ? Directory.EnumerateFiles(coreDir, searchPattern, SearchOption.AllDirectories)  : Enumerable.Empty<string>();
		}
	}
}
