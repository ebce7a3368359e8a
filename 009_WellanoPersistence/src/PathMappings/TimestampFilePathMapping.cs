using System;

using Wellano.Logging;
using Wellano.Persistence.Core;

namespace Wellano.Persistence.PathMappings
{
	public sealed class TimestampFilePathMapping : FilePathMapping< ValidLogPath >
	{
		/// <summary>
		/// Lists the files of the base directory that end in the suffix, for example ".log".
		/// </summary>
		public TimestampFilePathMapping(string baseDirectory, string fileSuffix) : base(baseDirectory, fileSuffix, "*" + fileSuffix)
		{
		}

		/// <summary>
		/// Relies on file names sorting by time, so the greatest name under case-insensitive
		/// ordinal comparison is taken as the newest.
		/// </summary>
		public ValidLogPath? GetNewestName(in ILog logger)
		{
			string? newestName = null;

			foreach (string path in GetAllPaths(null))
			{
				if (string.IsNullOrEmpty(newestName) || (0 < string.Compare(path, newestName, StringComparison.OrdinalIgnoreCase)))
				{
					newestName = path;
				}
			}

			if (newestName != null)
			{
				return ToName(newestName);
			}

			// Null means the directory holds no matching files.
			return null;
		}
	}
}
