using System.IO;
using JetBrains.Annotations;
using Wellano.Logging;

namespace Wellano.Persistence.Legacy;

/// <summary>
/// Keeps each named document as a fixed file name inside its own folder under the base directory.
/// </summary>
[PublicAPI]
public abstract class FolderJsonStore : JsonStore
{
	private readonly int baseDirectoryLength;
	private readonly string fileName;
	private readonly int fileNameLength;

	protected FolderJsonStore( string baseDirectory, LoggerBase logger, string fileName ) : base( baseDirectory, logger ) {
		this.baseDirectoryLength = this.BaseDirectory.Length;

		if ( String.IsNullOrEmpty( fileName ) ) {
			throw new ArgumentException( message: "cannot be null or empty", nameof(fileName) );
		}

		this.fileName = fileName;
		this.fileNameLength = this.fileName.Length;
	}

	/// <summary>
	/// Returns the path to the file that would contain a script model based on the given name.
	/// This file may or may not contain a script model.
	/// </summary>
	protected override String ToPathUnchecked( String name ) {
		return Path.Combine( this.BaseDirectory, name, this.fileName );
	}

	protected override String ToName( String path ) {
		if ( String.IsNullOrEmpty( path ) ) {
			throw new ArgumentNullException( "path" );
		}

		// Strips the base directory plus separator, and the separator plus file name: base "/d",
		// file "m.json", path "/d/abc/m.json" (length 13) gives Substring(3, 13-2-6-2 = 3) =
		// "abc".
		return path.Substring( this.baseDirectoryLength + 1, path.Length - this.baseDirectoryLength - this.fileNameLength - 2 );
	}

	public void Copy( String existingName, String newName ) {
		var existingPath = ToPath( existingName );

		// Copying a missing document does nothing; an existing target makes File.Copy throw
		// instead of overwriting.
		if ( !File.Exists( existingPath ) ) {
			return;
		}

		var newPath = ToPath( newName );
		// Only the document file is copied; the target folder is created when it does not exist.
		Directory.CreateDirectory( Path.GetDirectoryName( newPath )! );
		File.Copy( existingPath, newPath, overwrite: false );
	}

	public override void Delete( String? name ) {
		CheckName( name! );
		try {
			// Removes the whole folder, including files other than the document; a folder that is
			// already gone counts as deleted.
			Directory.Delete( Path.Combine( this.BaseDirectory, name! ), recursive: true );
		}
		catch ( DirectoryNotFoundException ) {}
	}

    protected override IEnumerable<String> GetAllPaths() {
	    if ( !Directory.Exists( BaseDirectory ) ) {
		    yield break;
	    }

	    foreach ( var directory in Directory.EnumerateDirectories( BaseDirectory ) ) {
		    var modelPath = Path.Combine( directory, fileName );
		    // Folders without the document file are not treated as stored names.
		    if ( File.Exists( modelPath ) ) {
			    yield return modelPath;
		    }
	    }
    }
}
