/*
 * Keeps result cache entries on disk, one folder per extraction holding timestamp-named entry
 * folders, and hands out a handle to read the newest entry that is still young enough or to write
 * a new one. GetOrCreateAsync finds the newest entry through TryGetMostRecentCacheEntry and falls
 * back to Create; every path is resolved through the shared path mappings.
 * CleanupExtractionEntryAsync removes all entries of one extraction and retries locked folders
 * once. Cleanup removes entries older than the maximum age, then the extraction folders left
 * empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Wellano.Common;
using Wellano.Logging;
using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings.Collections;
using Wellano.SyntacticSugar;

using static Wellano.SyntacticSugar.DateTimeExtensions;
using static Wellano.SyntacticSugar.StringExtensions;

namespace Wellano.Runtime.ResultCache;

public class ResultCache : IResultCache
{
    private readonly ResultCachePathMappings pathMappings;
    /// <summary>
    /// Age limit used by both lookup and cleanup: lookup accepts only entries younger than it, and
    /// Cleanup deletes entries older than it.
    /// </summary>
    private readonly TimeSpan maxAge;

    public ResultCache(ResultCachePathMappings pm, TimeSpan maxAge)
    {
        this.pathMappings = pm;
        this.maxAge = maxAge;
    }

    /// <summary>
    /// Looks for subfolders whose names parse as UTC timestamps and keeps the newest one that is
    /// inside the age limit; names that don't parse are skipped. With a one-hour limit and folders
    /// stamped 90, 30 and 10 minutes ago, the 10-minute folder wins; with only the 90-minute
    /// folder, the method returns false.
    /// </summary>
    private bool TryGetMostRecentCacheEntry
        (string extractionDir, out ValidLogPath entryDir)
    {
        // The running maximum starts at now minus the age limit, so the strict comparison below
        // rejects anything at or past the limit without a separate age check.
        DateTime newestSubDir = DateTime.Now.ToUniversalTime() - this.maxAge, date;
        var any = false;
        foreach (var sub in Directory.EnumerateDirectories(extractionDir))
        {
            // The folder's own name is found by cutting off the parent path prefix and any leading
            // separator.
            if (sub.Substring(extractionDir.Length)
                .TrimStart(Path.DirectorySeparatorChar)
                .TryAsUtcFromUniversal("yyyyMMdd'T'HHmmss'.'fff'Z'", out date)
                && date > newestSubDir)
            {
                any = true;
                newestSubDir = date;
            }
        }

        // The entry is addressed by the extraction folder's name plus the winning timestamp,
        // re-rendered with AsPersistenceUtcString so the path mappings can resolve it; the out
        // value means something only when true is returned.
        entryDir = any ? ValidLogPath.FromRawSegments([
            extractionDir[(extractionDir.LastIndexOf(Path.DirectorySeparatorChar) + 1)..], newestSubDir.AsPersistenceUtcString()]) : null!;
        return any;
    }

    /// <summary>
    /// The newest entry of the extraction that is younger than the maximum age is opened for
    /// reading; without one, a new entry named after the start time is created for writing.
    /// </summary>
    public Task<CacheHandle> GetOrCreateAsync(string name, DateTime startedAt, ILog runLogger, CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();
        var l = runLogger.WithSource(nameof(ResultCache));
        var extractionDir = Path.Combine(pathMappings.CacheDirectory.BaseDirectory, name);
        // An entry folder without its entry file counts as absent, so a new entry is created
        // instead.
        if (Directory.Exists(extractionDir) && TryGetMostRecentCacheEntry(extractionDir, out var entry)
            && File.Exists(pathMappings.Entry.ToPath(entry)))
        {
            l.Debug($"Using cache entry {entry.ToStringPath()}.");
            // Opened read-only with FileShare.Read, so several readers can share the entry while
            // writers are kept out.
            var stream = new FileStream(pathMappings.Entry.ToPath(entry), FileMode.Open, FileAccess.Read, FileShare.Read);
            return Task.FromResult<CacheHandle>(new SharedCacheHandle(stream, l.WithoutSource));
        }

        // No work here is asynchronous; both branches return tasks that are already complete. A
        // new entry is keyed by the caller's start time, not by the current time.
        return Task.FromResult(Create(ValidLogPath.FromRawSegments([name, startedAt.AsPersistenceUtcString()]), l));
    }

    /// <summary>
    /// Creates the entry folder and then the entry file with FileMode.CreateNew and FileShare.None.
    /// If a file already exists for the same name and start time, the FileStream throws instead of
    /// overwriting it, and nothing else can open the file while the handle holds it.
    /// </summary>
    private CacheHandle Create(ValidLogPath path, LogWithSource l)
    {
        var baseDir = this.pathMappings.CacheDirectory.ToPath(path);
        l.Debug($"Creating new cache entry at {baseDir}.");
        Directory.CreateDirectory(baseDir);
        var cacheEntryPath = pathMappings.Entry.ToPath(path);
        l.Debug($"Creating new cache entry file at {cacheEntryPath}.");
        return new ExclusiveWriteCacheHandle(
                new FileStream(cacheEntryPath, FileMode.CreateNew, FileAccess.Write, FileShare.None), path, pathMappings, l.WithoutSource);
    }

    private IEnumerable<string> GetExtractionCaches(ValidPath p)
    {
        var baseDir = pathMappings.CacheDirectory.BaseDirectory;
        // The segments are joined with no separator to form the folder name that is compared
        // below.
        var entryKey = string.Join("", p.GetSegmentIter());
        foreach (var sub in Directory.EnumerateDirectories(baseDir))
        {
            // Exact match on the joined segments, so only this extraction's folder is matched.
            if (Path.GetFileName(sub) == entryKey)
            {
                yield return sub;
            }
        }
    }

    public async Task CleanupExtractionEntryAsync(LogWithSource l, ValidPath extractionName, CancellationToken cancellationToken)
    {
        // Entries that hit a sharing violation are collected here for a single later retry.
        var failed = new List<string>();
        try
        {
            // Enumeration is lazy, so a missing cache base folder shows up as
            // DirectoryNotFoundException inside this try, where it is swallowed.
            foreach (var cacheEntry in GetExtractionCaches(extractionName))
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    // Cancellation during the scan returns at once, with no retries and no
                    // exception.
                    return;
                }

                if (!TryDeleteRequestCache(l, cacheEntry))
                {
                    failed.Add(cacheEntry);
                }
            }
        }
        catch (DirectoryNotFoundException)
        {
        }

        // The one-second pause gives open handles a chance to close before the single retry; the
        // retry's result is ignored.
        await Task.Delay(1000);
        foreach (var retry in failed)
        {
            TryDeleteRequestCache(l, retry);
        }

        // Cancellation requested after the scan is raised as an exception only here, once the
        // retries have run.
        cancellationToken.ThrowIfCancellationRequested();
    }

    public void Cleanup(LogWithSource l)
    {
        if (!Directory.Exists(this.pathMappings.CacheDirectory.BaseDirectory))
        {
            return;
        }

        // Entries are aged against the current UTC time, and only those older than the maximum age
        // are picked.
        var now = DateTime.Now.ToUniversalTime();
        var subDirs = Directory.GetDirectories(this.pathMappings.CacheDirectory.BaseDirectory);
        foreach (var general in subDirs.Select(
                     d =>
                         Directory.GetDirectories(d).Select(
                             sub => (date: Path.GetFileName(sub).AsUtcFromUtc("yyyyMMdd'T'HHmmss'.'fff'Z'"), sub)).Where(
                             sub => now - sub.date > maxAge)).SelectMany(tuples => tuples.Select(tuple => tuple.sub)))
        {
            // Each expired entry is removed through its general.json path, which deletes the file
            // and then the whole entry folder.
            TryDeleteCacheEntry(l, Path.Combine(general, "general.json"));
        }

        // Extraction folders from the earlier listing that are empty after the deletions are
        // removed; a non-recursive delete that fails is ignored.
        foreach (var d in subDirs.Where(d => !Directory.EnumerateFileSystemEntries(d).Any()))
        {
            try
            {
                Directory.Delete(d);
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Deletes an entry folder recursively. A sharing violation returns false so the caller can
    /// retry, an already missing folder counts as success, and other exceptions propagate.
    /// </summary>
    private static bool TryDeleteRequestCache(LogWithSource l, string requestCacheDir)
    {
        try
        {
            l.Inform($"Deleting cache entry directory: {requestCacheDir}");
            Directory.Delete(requestCacheDir, true);
            return true;
        }
        catch (IOException ex) when (ex.IsErrorSharingViolation())
        {
            return false;
        }
        catch (DirectoryNotFoundException)
        {
            return true;
        }
    }

    /// <summary>
    /// Deletes the file first and returns false if it is locked or access is denied, leaving the
    /// folder in place. Otherwise the containing folder is deleted recursively, and any failure
    /// there is logged and reported as false.
    /// </summary>
    internal static bool TryDeleteCacheEntry(LogWithSource l, string generalPath)
    {
        try
        {
            l.Inform($"Deleting cache entry: {generalPath}");
            File.Delete(generalPath);
        }
        catch (IOException ex) when (ex.IsErrorSharingViolation())
        {
            return false;
        }
        catch (UnauthorizedAccessException)
        {
            return false;
        }
        catch (FileNotFoundException)
        {
        }

        var dirName = Path.GetDirectoryName(generalPath);
        try
        {
            Directory.Delete(dirName, true);
            return true;
        }
        catch (Exception ex)
        {
            l.Err($"Could not delete cache entry directory '{dirName}'.", ex);
            return false;
        }
    }
}
