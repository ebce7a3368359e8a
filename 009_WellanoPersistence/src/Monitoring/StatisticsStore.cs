/*
 * Keeps per-extraction run statistics as JSON files and run logs as text files under the
 * extraction's log directory. Two timestamp mappings share that directory and differ only by
 * extension, so one run identifier reaches both its statistics and its log. Reads fetch chunks
 * through BinaryRetriever, join them with GetAllTextAsync, and deserialize with JsonReader. Writes
 * create the target directory, serialize with JsonWriter, and honour the caller's FileMode.
 * Try-prefixed methods log failures and return null instead of throwing.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using JetBrains.Annotations;
using Wellano.Common;
using Wellano.Json;
using Wellano.Logging;
using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings;
using Wellano.Persistence.PathMappings.Collections;
using Wellano.Persistence.Stores;

namespace Wellano.Persistence.Monitoring;

[PublicAPI]
public class StatisticsStore : TextStore, IStatisticsStore
{
    /// <summary>
    /// runsMapping resolves ".json" statistics and logsMapping resolves ".log" text for the same
    /// identifier.
    /// </summary>
    private readonly TimestampFilePathMapping runsMapping;
    private readonly TimestampFilePathMapping logsMapping;
    private readonly ExtractionPathMappingsBase extractionMapping;

    private readonly LogWithSource logger;

    public StatisticsStore(ILog l, ExtractionPathMappingsBase pathMapping) : base( l ) {
        logger = new LogWithSource( ref l, nameof(StatisticsStore) );
        extractionMapping = pathMapping;
        runsMapping = new TimestampFilePathMapping( pathMapping.Logs.BaseDirectory, ".json" );
        logsMapping = new TimestampFilePathMapping( pathMapping.Logs.BaseDirectory, ".log" );
    }

    public LoggerBase NewRunLogger( ValidPath extractionName ) {
        var logger = new LoggerTextFile( extractionMapping.Logs.ToPath( extractionName ) );
        logger.StartWithNewFile();
        return logger;
    }

    public IEnumerable<ValidLogPath> ListNames( ValidPath extractionName ) {
        return runsMapping.GetAllNames( Logger, extractionName );
    }

    /// <summary>
    /// Read or parse failures propagate here; TryGetAsync is the variant that absorbs them.
    /// </summary>
    public async Task<Resource<ValidLogPath, RunStatistics>> GetAsync( ValidLogPath runName, CancellationToken cancellationToken ) {
        var rs = runName.WithContent( JsonReader.FromJson<RunStatistics>( await GetRawRunAsync( runName, cancellationToken ) ) );
        return rs;
    }

    /// <summary>
    /// Any exception, cancellation included, is logged and turned into null.
    /// </summary>
    public async Task<Resource<ValidLogPath, RunStatistics>?> TryGetAsync( ValidLogPath runName, CancellationToken cancellationToken ) {
        try {
            return await GetAsync( runName, cancellationToken );
        }
        catch ( Exception e ) {
            logger.Err( $"Fetching the run information failed.", e );
            return null;
        }
    }

    /// <summary>
    /// This catch only covers building the identifier; failures while loading are already handled
    /// by the overload it delegates to.
    /// </summary>
    public Task<Resource<ValidLogPath, RunStatistics>?> TryGetAsync( ValidPath extractionName, DateTime runName, CancellationToken cancellationToken ) {
        try {
            var logPath = extractionName.WithLog( runName );
            return TryGetAsync( logPath, cancellationToken );
        }
        catch ( Exception e ) {
            logger.Err( $"Fetching the run information failed.", e );
            return Task.FromResult<Resource<ValidLogPath, RunStatistics>?>( null );
        }
    }

    public async Task<Resource<ValidLogPath, string>> GetRunLogAsync( ValidLogPath name, CancellationToken cancellationToken ) {
        var rs = name.WithContent( await GetRawLogAsync( name, cancellationToken ) );
        return rs;
    }

    private Task<string> GetRawRunAsync( ValidPathBase path, CancellationToken cancellationToken ) {
        return GetAllTextAsync( BinaryRetriever.GetChunksFromPathAsync( runsMapping.ToPath( path ), cancellationToken ) );
    }

    public Task PutAsync( Resource<ValidLogPath, RunStatistics> stats, FileMode fileMode, CancellationToken cancellationToken ) {
        return PutAllTextAsync( stats.Identifier, fileMode, stats.Content, cancellationToken );
    }

    public Task PutAsync( ValidPath extractionName, DateTime dt, RunStatistics stats, FileMode fileMode, CancellationToken cancellationToken ) {
        return PutAllTextAsync( extractionName.WithLog( dt ), fileMode, stats, cancellationToken );
    }

    /// <summary>
    /// A path with no directory part throws. Creating the directory first lets the first run of an
    /// extraction be written.
    /// </summary>
    private Task PutAllTextAsync<T>( ValidPathBase path, FileMode fileMode, T val, CancellationToken cancellationToken ) where T : IJsonSerializable {
        var file = runsMapping.ToPath( path );
        Directory.CreateDirectory( Path.GetDirectoryName( file )
                                   ?? throw new InvalidOperationException( "Cannot create a run file without extraction information" ) );
        var text = JsonWriter.ToJson( val );
        return PutAllTextToPathAsync( file, fileMode, text, cancellationToken );
    }

    private Task<string> GetRawLogAsync( ValidPathBase path, CancellationToken cancellationToken ) {
        return GetAllTextAsync( BinaryRetriever.GetChunksFromPathAsync( logsMapping.ToPath( path ), cancellationToken ) );
    }

    public Task<Resource<ValidLogPath, RunStatistics>> GetAsync( ValidPath extractionName, DateTime runName, CancellationToken cancellationToken ) {
        return GetAsync( extractionName.WithLog( runName ), cancellationToken );
    }

    /// <summary>
    /// Runs that fail to load are logged and skipped, so the sequence can be shorter than
    /// ListNames.
    /// </summary>
    public async IAsyncEnumerable<Resource<ValidLogPath, RunStatistics>> TryGetAllAsync( ValidPath extractionName, [EnumeratorCancellation] CancellationToken cancellationToken ) {
        foreach ( var item in ListNames( extractionName ) ) {
            if ( await TryGetAsync( item, cancellationToken ) is { } rs ) {
                yield return rs;
            }
        }
    }

    /// <summary>
    /// The latest run is the name whose ItemName compares greatest ignoring case; with "A" then
    /// "b", "b" wins and ties keep the first. Null means no names, but a failed load of the chosen
    /// run throws.
    /// </summary>
    public async Task<Resource<ValidLogPath, RunStatistics>?> TryGetLatestRunAsync( ValidPath extractionName, CancellationToken cancellationToken ) {
        var hiName = default(ValidLogPath);
        foreach ( var item in ListNames( extractionName ) ) {
            if ( hiName is null ) {
                hiName = item;
            }
            else {
                if ( 0 < string.Compare( item.ItemName, hiName.ItemName, StringComparison.OrdinalIgnoreCase ) ) {
                    hiName = item;
                }
            }
        }

        if ( hiName is not null ) {
            var rtn = await GetAsync( hiName, cancellationToken );
            return rtn;
        }

        return null;
    }

    /// <summary>
    /// The current process id is recorded. CreateNew makes a second run with the same start time
    /// fail rather than overwrite the first, and the returned identifier uses the UTC start time.
    /// </summary>
    public async Task<Resource<ValidLogPath, RunStatistics>> NewRunAsync( ValidPath extractionName, DateTime startedAt, DateTime? webLogTimestamp, CancellationToken cancellationToken ) {
        using var p = Process.GetCurrentProcess();

        var rs = new RunStatistics( startedAt: startedAt, pId: p.Id, webLogTimeStamp: webLogTimestamp, null, null, null );
        await PutAsync( extractionName, startedAt, rs, FileMode.CreateNew, cancellationToken );
        return extractionName.WithLog( startedAt.ToUniversalTime() ).WithContent( rs );
    }

    /// <summary>
    /// The delete is not recursive, so only an empty directory is removed. Other IOExceptions, such
    /// as one for a non-empty directory, are ignored, while DirectoryNotFoundException propagates.
    /// </summary>
    public void DeleteExtractionStore( ValidPath extractionName ) {
        try {
            Directory.Delete( extractionMapping.Logs.ToPath( extractionName ) );
        }
        catch ( IOException e ) when ( e is not DirectoryNotFoundException ) {
        }
    }
}
