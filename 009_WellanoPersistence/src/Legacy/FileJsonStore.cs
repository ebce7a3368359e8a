using System.IO;
using System.Linq;
using Wellano.Logging;

namespace Wellano.Persistence.Legacy;

public abstract class FileJsonStore : JsonStore
{
	private readonly Int32 baseDirectoryLength;

	protected FileJsonStore( String baseDirectory, LoggerBase logger ) : base( baseDirectory, logger ) {
		this.baseDirectoryLength = this.BaseDirectory.Length;
	}

	protected override String ToName( String path ) {
		if ( String.IsNullOrEmpty( path ) ) {
			throw new ArgumentNullException( "path" );
		}

		// Strips the base directory plus separator and the ".json" suffix: with base "/d" (length
		// 2), "/d/abc.json" (length 11) gives Substring(3, 3) = "abc".
		return path.Substring( this.baseDirectoryLength + 1, path.Length - this.baseDirectoryLength - 6 );
	}

	/// <summary>
	/// Returns the path to the file that would contain a script model based on the given name.
	/// This file may or may not contain a script model.
	/// </summary>
	protected override string ToPathUnchecked( string name ) {
		return Path.Combine( this.BaseDirectory, name + ".json" );
	}

	protected override IEnumerable<string> GetAllPaths() {
		if ( !Directory.Exists( this.BaseDirectory ) ) {
			return Enumerable.Empty<string>();
		}

		// Only top-level files are listed; subdirectories are not searched.
		return Directory.EnumerateFiles( this.BaseDirectory, "*.json" );
	}
}
