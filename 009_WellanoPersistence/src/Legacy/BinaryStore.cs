/*
 * Maps validated item names to files under an absolute base directory and moves their contents
 * through caller-supplied stream callbacks. Subclasses decide the name-to-path mapping both ways
 * and which paths exist. Public entry points route names through ToPath, which checks them against
 * the name pattern before the subclass builds the path. Reads hand the callback a null stream when
 * nothing can be opened rather than throwing. GetAll walks the subclass's paths, turns each back
 * into a name, and re-validates it before reading.
 */
using System.Linq;
using JetBrains.Annotations;
using System.IO;
using System.Text.RegularExpressions;
using Wellano.Common;
using Wellano.Logging;
using static System.FormattableString;

namespace Wellano.Persistence.Legacy;

[PublicAPI]
public abstract class BinaryStore
{
	protected abstract string LogSource { get; }

	protected abstract string ToPathUnchecked( string name );

	protected abstract string ToName( string path );

	protected abstract IEnumerable<string> GetAllPaths();

	protected string BaseDirectory { get; }

	protected LoggerBase Logger { get; }

	/// <summary>
	/// The logger is checked first, and a relative or null directory is rejected because
	/// Path.IsPathRooted returns false for both.
	/// </summary>
	protected BinaryStore( string baseDirectory, LoggerBase logger ) {
		Logger = logger ?? throw new ArgumentNullException( nameof(logger) );
		if ( !Path.IsPathRooted( baseDirectory ) ) {
			throw new ArgumentException( "must be an absolute path", nameof(baseDirectory) );
		}

		BaseDirectory = baseDirectory;
	}

	protected void Log( LogLevel level, FormattableString message ) {
		Logger.Log( DateTime.UtcNow, LogSource, level, Invariant( message ) );
	}

	protected void Log( Exception ex, FormattableString message ) {
		Logger.Log( LogSource, ex, Invariant( message ) );
	}

	protected virtual void CheckName( string name ) {
		if ( !ValidPaths.IsMatch( name ) ) {
			throw new ArgumentOutOfRangeException( nameof(name), Invariant( $"'{name}' contains invalid characters" ) );
		}
	}

	/// <summary>
	/// Accepts one or more ASCII letters, digits, underscores or hyphens, so "run_1" passes while
	/// "", "a.b" or "../x" throw, keeping separators out of built paths.
	/// </summary>
	private static readonly Regex ValidPaths = new Regex( @"^[a-zA-Z0-9_-]+$", RegexOptions.Compiled );

	/// <summary>
	/// Validation must run before ToPathUnchecked, which trusts its input.
	/// </summary>
	public string ToPath( string name ) {
		CheckName( name );
		return ToPathUnchecked( name );
	}

	public virtual bool Exists( string name ) => File.Exists( ToPath( name ) );

	/// <summary>
	/// With createNew the open fails if the file already exists; otherwise an existing file is
	/// truncated and replaced. FileShare.None blocks other access while the callback writes.
	/// </summary>
	protected static void PutToPath( string path, bool createNew, Action<Stream> Write ) {
		if ( Write == null ) {
			throw new ArgumentNullException( nameof(Write) );
		}

		var fileMode = createNew ? FileMode.CreateNew : FileMode.Create;
		using ( var stream = IoHelper.OpenFileRetryWrite( path, fileMode, FileShare.None ) ) {
			Write( stream );
		}
	}

	public void Put( string name, Action<Stream> Write ) {
		PutToPath( ToPath( name ), createNew: false, Write );
	}

	public virtual void Delete( string name ) => IoHelper.DeleteFileRetry( ToPath( name ) );

	/// <summary>
	/// Yields null for an empty path, a missing file, or one that disappears between the existence
	/// check and the open; other exceptions still propagate.
	/// </summary>
	protected static FileStream? TryOpenRead( string path ) {
		if ( string.IsNullOrEmpty( path ) ) {
			return null;
		}

		if ( !File.Exists( path ) ) {
			return null;
		}

		try {
			return IoHelper.OpenFileRetryRead( path, FileShare.ReadWrite );
		}
		catch ( FileNotFoundException ) { }
		catch ( DirectoryNotFoundException ) { }

		return null;
	}

	protected static void GetFromPath( string path, Action<Stream?> Write ) {
		if ( Write is null ) {
			throw new ArgumentNullException( nameof(Write) );
		}

		// The stream is disposed once the callback returns, so the callback must not keep it.
		using ( var stream = TryOpenRead( path ) ) {
			Write( stream );
		}
	}

	public void Get( string name, Action<Stream?> Write ) {
		GetFromPath( ToPath( name ), Write );
	}

	public IEnumerable<string> GetAllNames() => GetAllPaths().Select( ToName );

	/// <summary>
	/// For each name, WriteName is called once and then WriteStream once, so callers can pair them
	/// in order.
	/// </summary>
	public void GetAll( Action<string> WriteName, Action<Stream?> WriteStream ) {
		if ( WriteName == null ) {
			throw new ArgumentNullException( nameof(WriteName) );
		}

		if ( WriteStream == null ) {
			throw new ArgumentNullException( nameof(WriteStream) );
		}

		foreach ( string name in GetAllNames() ) {
			WriteName( name );

			string path;

			//Handle case where file name contains characters that we wouldn't typically store.
			try {
				path = ToPath( name );
			}
			catch ( ArgumentOutOfRangeException ) {
				WriteStream( null );
				continue;
			}

			using ( var stream = TryOpenRead( path ) ) {
				WriteStream( stream );
			}
		}
	}
}
