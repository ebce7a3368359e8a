/*
 * Moves directory trees in and out of tar and zip archives. It can extract a tar or zip stream to
 * a folder, convert a zip into an in-memory tar, or pack a folder into an in-memory zip or onto a
 * caller's tar stream. Extraction resolves each entry's full path and logs and skips any entry
 * that falls outside the destination. Zip input is also filtered by LegalEntries, which drops
 * hidden or "__" directories and disallowed file extensions. Packing walks the folder recursively
 * and builds each entry name with EntryFromPath, sharing one pooled char buffer per call. Returned
 * streams are rewound to position 0 and belong to the caller.
 */
using System.Buffers;
using System.Formats.Tar;
using System.IO.Compression;
using Microsoft.Extensions.Logging;
using UiPath.ProcessMining.Core.Extensions.Logger;

namespace UiPath.ProcessMining.Core.Services.DbtApp;

public class ArchiveManager(ILogger<ArchiveManager> logger) : IArchiveManager
{
    /// <summary>
    /// Size of the pooled name buffer; EntryFromPath rejects names whose length, counting an
    /// appended slash, reaches this value, so a usable entry name has at most 999 characters.
    /// </summary>
    private const int MaxEntryLength = 1000;

    /// <summary>
    /// Entries are read one by one; copyData: true makes the reader copy each entry's data, so it
    /// stays readable while the file is written. With the default leaveOpen, disposing the reader
    /// at the end also disposes the input stream.
    /// </summary>
    public async Task ExtractTarToDirectory(Stream stream, string destinationDirectory,
                                            CancellationToken cancellationToken)
    {
        Stream? dataStream = null;
        var     tarReader  = new TarReader(stream);

        try
        {
            var destinationDirectoryFullPath = Path.GetFullPath(destinationDirectory);
            // The prefix always ends in a separator, so a destination of "/work/app" does not
            // accept "/work/app2/x".
            var destinationPrefix = Path.EndsInDirectorySeparator(destinationDirectoryFullPath)
                ? destinationDirectoryFullPath
                : destinationDirectoryFullPath + Path.DirectorySeparatorChar;
            while (await tarReader.GetNextEntryAsync(copyData: true, cancellationToken: cancellationToken) is { } entry)
            {
                // Files are written to this combined path, while the containment check below uses
                // its fully resolved form.
                var entryPath = Path.Combine(destinationDirectory, entry.Name);
                var fullPath  = Path.GetFullPath(entryPath);

                // Appending a separator lets an entry that resolves to the destination itself,
                // such as "./", pass. An entry like "../other/x" resolves outside the prefix and
                // is skipped.
                if (!(fullPath + Path.DirectorySeparatorChar).StartsWith(destinationPrefix, StringComparison.Ordinal))
                {
                    logger.TargetOutsideDestinationDirectory(entry.Name, destinationDirectory, fullPath,
                        destinationDirectoryFullPath);
                    continue;
                }

                // A directory entry creates its own path, and any other entry creates only its
                // parent. Non-directory entries with no data stream get their parent folder but no
                // file.
                var directory = entry.EntryType == TarEntryType.Directory
                    ? entryPath
                    : Path.GetDirectoryName(entryPath);

                if (directory is not null) Directory.CreateDirectory(directory);

                if (entry.EntryType != TarEntryType.Directory &&
                    (dataStream = entry.DataStream) is not null)
                {
                    await using var outputStream = File.Create(entryPath);
                    await dataStream.CopyToAsync(outputStream, cancellationToken);
                }


                dataStream = null;
            }
        }
        finally
        {
            await tarReader.DisposeAsync();
        }
    }

    public async Task ExtractZipToDirectory(Stream stream, string destinationDirectory,
                                            CancellationToken cancellationToken)
    {
        // Opened in the default read mode without leaveOpen, so disposing the archive in the
        // finally block also closes the caller's stream.
        var archive = new ZipArchive(stream);

        try
        {
            var expectedPrefix = Path.GetFullPath(destinationDirectory);
            var expectedPrefixWithSeparator = Path.EndsInDirectorySeparator(expectedPrefix)
                ? expectedPrefix
                : expectedPrefix + Path.DirectorySeparatorChar;

            // The whitelist filter runs before the containment check, so rejected names are never
            // resolved or logged as outside the destination.
            foreach (var entry in LegalEntries(archive.Entries))
            {
                var destination = Path.GetFullPath(Path.Combine(destinationDirectory, entry.FullName));

                // The prefix ends in a separator, so a sibling folder whose name starts with the
                // destination's name does not pass this check.
                if (!(destination + Path.DirectorySeparatorChar).StartsWith(expectedPrefixWithSeparator, StringComparison.Ordinal))
                {
                    logger.TargetOutsideDestinationDirectory(entry.FullName, destinationDirectory, destination,
                        expectedPrefix);
                    continue;
                }

                var destinationFolder = Path.GetDirectoryName(destination);
                if (destinationFolder is not null && !Directory.Exists(destinationFolder))
                    Directory.CreateDirectory(destinationFolder);


                // Names ending in '/' are directory entries and carry no file content.
                if (entry.FullName.EndsWith('/')) continue;

                await using var entityStream      = entry.Open();
                await using var destinationStream = new FileStream(destination, FileMode.Create, FileAccess.Write);
                await entityStream.CopyToAsync(destinationStream, cancellationToken);
            }
        }
        finally
        {
            archive.Dispose();
        }
    }

    /// <summary>
    /// Only file entries are copied into the tar. Directories survive only as parts of file paths,
    /// and a zip holding only empty folders gives an empty tar. Each file is fully buffered in
    /// memory before it is written. Any failure is logged and rethrown, and the caller's stream is
    /// left open.
    /// </summary>
    public async Task<Stream> ExtractZipToTarAsync(Stream stream, CancellationToken cancellationToken)
    {
        try
        {
            var outputStream = new MemoryStream();
            using (var tar = new TarWriter(outputStream, true))
            using (var archive = new ZipArchive(stream, ZipArchiveMode.Read, true))
            {
                foreach (var entry in LegalEntries(archive.Entries))
                {
                    var destination = entry.FullName;

                    if (!entry.FullName.EndsWith('/'))
                    {
                        await using var entityStream = entry.Open();

                        var entityOutputStream = new MemoryStream();
                        await entityStream.CopyToAsync(entityOutputStream, cancellationToken);

                        // The buffered copy is rewound so the tar writer reads the entry's content
                        // from the start rather than from its end.
                        entityOutputStream.Seek(0, SeekOrigin.Begin);
                        await tar.WriteEntryAsync(new PaxTarEntry(TarEntryType.RegularFile, destination)
                        {
                            DataStream = entityOutputStream
                        }, cancellationToken);
                    }
                }
            }

            outputStream.Seek(0, SeekOrigin.Begin);
            return outputStream;
        }
        catch (Exception e)
        {
            logger.ArchiveErrorConvertingZipToTar(e);
            throw;
        }
    }

    /// <summary>
    /// Disposing the archive at the end of the using block writes the zip's central directory,
    /// which is why the rewind happens only afterwards. Files become compressed entries, and empty
    /// directories become "name/" entries so they are not lost. Non-empty directories are implied
    /// by their files.
    /// </summary>
    public async Task<Stream> ZipDirectoryInMemory(string directory, CancellationToken cancellationToken)
    {
        var memoryStream = new MemoryStream();
        using (var archive = new ZipArchive(memoryStream, ZipArchiveMode.Create, true))
        {
            var di          = new DirectoryInfo(directory);
            var basePath    = di.FullName;
            var entryBuffer = ArrayPool<char>.Shared.Rent(MaxEntryLength);

            try
            {
                foreach (var fileSystemInfo in di.EnumerateFileSystemInfos("*", SearchOption.AllDirectories))
                {
                    // This count includes the leading separator. For a base of "/work/app" and a
                    // file "/work/app/models/a.sql", it is 13 ("/models/a.sql"), and EntryFromPath
                    // trims that to "models/a.sql".
                    var entryNameLength = fileSystemInfo.FullName.Length - basePath.Length;

                    switch (fileSystemInfo)
                    {
                        case FileInfo:
                        {
                            var entryName = EntryFromPath(fileSystemInfo.FullName,
                                basePath.Length,
                                entryNameLength,
                                ref entryBuffer);
                            // An empty name means EntryFromPath rejected it as too long, so the
                            // file is left out of the zip.
                            if (string.IsNullOrEmpty(entryName))
                                continue;

                            await CreateEntryFromFile(archive, fileSystemInfo.FullName, entryName,
                                cancellationToken);
                            break;
                        }
                        // Only directories with no children get an explicit entry. A directory
                        // holding only empty subdirectories is represented by its innermost ones.
                        case DirectoryInfo possiblyEmpty when IsDirEmpty(possiblyEmpty):
                        {
                            var entryName = EntryFromPath(
                                fileSystemInfo.FullName,
                                basePath.Length,
                                entryNameLength,
                                ref entryBuffer,
                                true
                            );
                            if (!string.IsNullOrEmpty(entryName)) archive.CreateEntry(entryName);

                            break;
                        }
                    }
                }
            }
            finally
            {
                ArrayPool<char>.Shared.Return(entryBuffer);
            }
        }

        memoryStream.Seek(0, SeekOrigin.Begin);
        return memoryStream;
    }

    /// <summary>
    /// Writes to the caller's stream and leaves it open, without rewinding it. Only files are
    /// written, so empty directories are not kept. Each entry's modification time is the current
    /// UTC time, not the file's own time.
    /// </summary>
    public async Task CreateTarArchiveFromDirectory(string directory, Stream stream,
                                                    CancellationToken cancellationToken)
    {
        await using var archive = new TarWriter(stream, true);
        var di          = new DirectoryInfo(directory);
        var basePath    = di.FullName;
        var entryBuffer = ArrayPool<char>.Shared.Rent(MaxEntryLength);
        try
        {
            foreach (var fileSystemInfo in di.EnumerateFileSystemInfos("*", SearchOption.AllDirectories))
            {
                var entryNameLength = fileSystemInfo.FullName.Length - basePath.Length;

                if (fileSystemInfo is FileInfo)
                {
                    var entryName = EntryFromPath(fileSystemInfo.FullName, basePath.Length, entryNameLength,
                        ref entryBuffer);
                    if (string.IsNullOrEmpty(entryName))
                        continue;

                    var fs = new FileStream(fileSystemInfo.FullName, FileMode.Open, FileAccess.Read, FileShare.Read,
                        4096, true);
                    await using (fs)
                    {
                        var fileEntry = new PaxTarEntry(TarEntryType.RegularFile, entryName)
                        {
                            DataStream       = fs,
                            ModificationTime = DateTimeOffset.UtcNow
                        };
                        await archive.WriteEntryAsync(fileEntry, cancellationToken);
                    }
                }
            }
        }
        finally
        {
            ArrayPool<char>.Shared.Return(entryBuffer);
        }
    }

    /// <summary>
    /// Zipping the files ourselves instead of using the native method here
    /// </summary>
    /// <remarks>
    /// https://github.com/dotnet/runtime/blob/c55807c92623554aecedc31fc8f0375750ceaf4b/src/libraries/System.IO.Compression/src/System/IO/Compression/ZipFile.cs
    /// The .net native way of zipping a folder is using ZipFile.CreateFromDirectory or ZipFile.ExtractToDirectory. These methods are constrained by the filename
    /// encoding, given that the destination is a .zip folder, filenames with special characters cannot be handled appropriately.
    /// More details can be found in this thread https://github.com/dotnet/runtime/issues/5646#issuecomment-693812316.
    /// In our particular case, we are trying to zip field names that contain full-width forward slashes, which are opened by Excel correctly.
    /// However, the folders do not open, and only the file names appear in the zipped file. 
    /// Hence, zipping the files manually fixes this issue.
    /// </remarks>
    private static async Task CreateEntryFromFile(ZipArchive destination, string sourceFileName, string entryName,
                                                  CancellationToken cancellationToken)
    {
        // The stream is opened for asynchronous reads with a 4096-byte buffer, and other readers
        // may still open the file meanwhile.
        FileStream fs =
            new(sourceFileName, FileMode.Open, FileAccess.Read, FileShare.Read, 0x1000, FileOptions.Asynchronous);

        await using (fs)
        {
            var entry = destination.CreateEntry(entryName);

            // the archive doesn't support dates less than 1/1/1980 or greater than 2107
            var lastWrite = File.GetLastWriteTime(sourceFileName);
            // For example, a file last written in 1970 is stamped 1980-01-01 00:00 UTC instead.
            // In-range times keep the local time returned by GetLastWriteTime.
            if (lastWrite.Year is < 1980 or > 2107)
            {
                lastWrite = new DateTime(1980, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            }

            entry.LastWriteTime = lastWrite;
            await using var es = entry.Open();
            await fs.CopyToAsync(es, cancellationToken);
        }
    }

    /// <summary>
    /// True only when the folder contains neither files nor subdirectories.
    /// </summary>
    private static bool IsDirEmpty(FileSystemInfo possiblyEmptyDir)
        => Directory.EnumerateFileSystemEntries(possiblyEmptyDir.FullName).Any() is false;

    /// <summary>
    /// Skips leading separators, turns both separator kinds into '/', and optionally appends '/'.
    /// On Windows, "\models\a.sql" becomes "models/a.sql". If nothing remains, the result is "/"
    /// when a slash is requested and empty otherwise. The buffer is passed by ref but never
    /// replaced.
    /// </summary>
    private string EntryFromPath(string entry, int offset, int length, ref char[] buffer,
                                 bool appendPathSeparator = false)
    {
        while (length > 0)
        {
            if (entry[offset] != Path.DirectorySeparatorChar &&
                entry[offset] != Path.AltDirectorySeparatorChar)
            {
                break;
            }

            offset++;
            length--;
        }

        if (length == 0)
            return appendPathSeparator ? "/" : string.Empty;

        var bufferLength = appendPathSeparator ? length + 1 : length;
        // The check counts the optional trailing slash. A 999-character directory name plus '/'
        // reaches 1000 and is rejected with a log.
        if (bufferLength >= MaxEntryLength)
        {
            logger.ArchiveEntryNameTooLong(entry);
            return string.Empty;
        }

        entry.CopyTo(offset, buffer, 0, length);

        for (var i = 0; i < length; i++)
        {
            if (buffer[i] == Path.DirectorySeparatorChar || buffer[i] == Path.AltDirectorySeparatorChar)
                buffer[i] = '/';
        }

        if (appendPathSeparator)
            buffer[length] = '/';

        return new string(buffer, 0, bufferLength);
    }

    private IEnumerable<ZipArchiveEntry> LegalEntries(IEnumerable<ZipArchiveEntry> entries) =>
        entries.Where(entry => IsWhitelistedEntry(entry.Name, entry.FullName));

    /// <summary>
    /// A zip entry with an empty Name, like "models/", is treated as a directory. If that disagrees
    /// with the trailing slash, only a warning is logged and the Name-based decision stands. For
    /// files, the last path segment is excluded from the directory check. For directories, the
    /// empty segment after the final '/' passes. So "models/.hidden/a.sql" is rejected, while
    /// "models/a.sql" is accepted.
    /// </summary>
    private bool IsWhitelistedEntry(string entryName, string entryFullName)
    {
        var isFileEntry = !string.IsNullOrEmpty(entryName);

        if (isFileEntry == entryFullName.EndsWith('/'))
            logger.LogWarning("Cannot determine if entry {Entry} is a file or directory", entryFullName);


        var parts = entryFullName.Split('/');
        var directories = isFileEntry
            ? parts[..^1]
            : parts;
        var hasLegalPath = directories
            .All(part => part.StartsWith("__") is false && part.StartsWith('.') is false);
        if (hasLegalPath is false)
        {
            logger.LogInformation("Skipping entry {Entry} because it contains invalid directory names",
                entryFullName);
            return false;
        }

        // Path.GetExtension returns an empty string for names without a dot, so extensionless
        // files are always rejected.
        if (isFileEntry && AllowedFileExtensions.Contains(Path.GetExtension(entryName)) is false)
        {
            logger.LogInformation("Skipping entry {Entry} because it has an invalid file extension",
                entryFullName);
            return false;
        }

        return true;
    }

    /// <summary>
    /// The lookup is case-sensitive, so "report.CSV" is rejected while "report.csv" is accepted.
    /// </summary>
    private static readonly string[] AllowedFileExtensions =
        [".csv", ".json", ".sql", ".yml", ".yaml", ".md", ".txt"];
}
