/*
 * Builds, reads and edits zip archives held in memory, and zips folders from disk. Reads find an
 * entry by exact path, open it and pass the stream to a converter, which defaults to Newtonsoft
 * JSON deserialization; a missing entry gives default. Writes overwrite, create or delete entries
 * by full name, and a DTO overload serializes to UTF-8 JSON first. CreateStreamFromDirectory zips
 * a folder tree and builds the entry names with forward slashes in a pooled char buffer.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using Newtonsoft.Json;

using UiPath.ProcessMining.Core.Model.Exceptions;

namespace UiPath.ProcessMining.Core.Utils;

public static class ZipUtils
{
    /// <summary>
    /// A factory rather than a cached array, so each call returns a fresh array. The archive is
    /// disposed before ToArray so that its directory records are written, and leaveOpen keeps the
    /// MemoryStream usable after that.
    /// </summary>
    public static readonly Func<byte[]> EmptyZipArchive = () =>
    {
        using var memStream = new MemoryStream();
        using (new ZipArchive(memStream, ZipArchiveMode.Create, true))
        { }

        return memStream.ToArray();
    };

    /// <summary>
    /// The writer and the archive are closed before ToArray, so both the text and the archive
    /// directory are flushed into the stream.
    /// </summary>
    public static byte[] DbtZipWithSampleFile() {

        using var memStream = new MemoryStream();
        using (var archive = new ZipArchive(memStream, ZipArchiveMode.Create, leaveOpen: true)) {
            var entry = archive.CreateEntry("dbt_project.yml");

            using (var entryStream = entry.Open())
            using (var writer = new StreamWriter(entryStream)) {
                writer.Write("name: \"test\"");
            }
        }
        return memStream.ToArray();
    }

    /// <summary>
    /// A missing entry returns default without calling the converter.
    /// </summary>
    public static async Task<T?> TryGetObjectFromZipAsync<T>(this ZipArchive zip, string filePath, Func<Stream, CancellationToken, Task<T?>> streamToObject, CancellationToken cancellationToken)
    {
        var zipEntry = zip.GetEntry(filePath);
        if (zipEntry == null)
            return default;

        return await TryGetObjectFromZipEntryAsync(zipEntry, streamToObject, cancellationToken);
    }

    public static async Task<T?> TryGetDtoFromZipEntryAsync<T>(ZipArchiveEntry entry, CancellationToken cancellationToken)
    {
        return await TryGetObjectFromZipEntryAsync(entry, StreamToDtoObjectAsync<T>, cancellationToken);
    }

    public static async Task<T?> TryGetDtoFromZipAsync<T>(this ZipArchive zip, string fileName, CancellationToken cancellationToken)
    {
        return await TryGetObjectFromZipAsync(zip, fileName, StreamToDtoObjectAsync<T>, cancellationToken);
    }

    /// <summary>
    /// leaveOpen is true, so the caller's stream stays open after the archive is disposed.
    /// </summary>
    public static async Task<T?> TryGetDtoFromZipStreamAsync<T>(Stream zipStream, string fileName, CancellationToken cancellationToken)
    {
        using var zip = new ZipArchive(zipStream, ZipArchiveMode.Read, true);
        return await TryGetDtoFromZipAsync<T>(zip, fileName, cancellationToken);
    }

    public static async Task<ZipArchive> UpdateZipEntryAsync(this ZipArchive zip, string path, byte[]? value, CancellationToken cancellationToken)
    {
        if (value is null)
        {
            // Matches are copied to a list first, because deleting an entry changes the Entries
            // collection while it is being enumerated. A null value removes every entry with that
            // name, and does nothing if none match.
            var entries = zip.Entries.Where(entry => entry.FullName == path).ToList();
            foreach (var entry in entries)
            {
                entry.Delete();
            }

            return zip;
        }

        var updated = false;
        // Every entry with this exact name is overwritten, and a new entry is created only when
        // none exists.
        foreach (var entry in zip.Entries.Where(entry => entry.FullName == path))
        {
            await SetEntryAsync(entry, value, cancellationToken);
            updated = true;
        }

        if (!updated)
        {
            var entry = zip.CreateEntry(path, CompressionLevel.Fastest);
            await SetEntryAsync(entry, value, cancellationToken);
        }

        return zip;

        static async Task SetEntryAsync(ZipArchiveEntry entry, byte[] value, CancellationToken cancellationToken)
        {
            await using var stream = entry.Open();
            // Truncates first; otherwise shorter data would leave trailing bytes of the old value.
            stream.SetLength(0);
            await stream.WriteAsync(value, cancellationToken);
        }
    }

    public static async Task<ZipArchive> UpdateDtoZipEntryAsync<T>(this ZipArchive zip, string path, T? value, CancellationToken cancellationToken) where T : IEquatable<T>, new()
    {
        // A null DTO deletes the entry. Otherwise the DTO is stored as UTF-8 JSON with default
        // Newtonsoft settings, not the camelCase HTTP settings.
        return await UpdateZipEntryAsync(zip, path, value is null ? null : Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value)), cancellationToken);
    }

    public static byte[] CreateFromDirectory(string sourceDirectoryName)
    {
        using var stream = CreateStreamFromDirectory(sourceDirectoryName);
        return stream.ToArray();
    }

    /// <summary>
    /// The caller owns the returned stream. Entries are written out when the archive is disposed in
    /// the finally block.
    /// </summary>
    public static MemoryStream CreateStreamFromDirectory(string sourceDirectoryName)
    {
        var stream = new MemoryStream();

        sourceDirectoryName = Path.GetFullPath(sourceDirectoryName);

        var archive = new ZipArchive(stream, ZipArchiveMode.Update, leaveOpen: true);

        var di = new DirectoryInfo(sourceDirectoryName);
        var baseDirPath = di.FullName;
        // One pooled buffer is reused for every entry name. EntryFromPath may swap it for a larger
        // one through ref, and the finally block returns whichever buffer is current.
        var buffer = ArrayPool<char>.Shared.Rent(260);
        try
        {
            foreach (FileSystemInfo fileSystemInfo in di.EnumerateFileSystemInfos("*", SearchOption.AllDirectories))
            {
                // Length of the path after the base folder. For example, base /data/proj (10
                // chars) and file /data/proj/sub/a.txt (20 chars) give 10, starting at the
                // separator.
                var length = fileSystemInfo.FullName.Length - baseDirPath.Length;
                switch (fileSystemInfo)
                {
                    case FileInfo:
                        {
                            var entryName = EntryFromPath(fileSystemInfo.FullName, baseDirPath.Length, length, ref buffer);
                            ZipFileExtensions.CreateEntryFromFile(archive, fileSystemInfo.FullName, entryName);
                            break;
                        }
                    case DirectoryInfo subDir:
                        {
                            // Only empty folders get an explicit entry ending in '/', so that they
                            // are kept in the archive.
                            if (subDir.EnumerateFileSystemInfos().Any())
                            {
                                // non-empty dir: do not add entries, as they are implicitly created by files
                                continue;
                            }

                            var entryName = EntryFromPath(fileSystemInfo.FullName, baseDirPath.Length, length, ref buffer, appendPathSeparator: true);
                            archive.CreateEntry(entryName);
                            break;
                        }
                }
            }
        }
        finally
        {
            ArrayPool<char>.Shared.Return(buffer);
            archive.Dispose();
        }

        // Rewound so the caller reads from the first byte.
        stream.Position = 0;
        return stream;
    }

    /// <summary>
    /// Copies from the source's current position to its end, and does not dispose the source.
    /// </summary>
    public static async Task AddZipEntryAsync(ZipArchive zip, string pathInZip, Stream stream)
    {
        var entry = zip.CreateEntry(pathInZip, CompressionLevel.Fastest);
        await using var entryDataStream = entry.Open();
        await stream.CopyToAsync(entryDataStream);
    }

    public static async Task AddZipEntryAsync(ZipArchive zip, string pathInZip, byte[] bytes)
    {
        await using var stream = new MemoryStream(bytes);
        await AddZipEntryAsync(zip, pathInZip, stream);
    }

    private static async Task<T?> TryGetObjectFromZipEntryAsync<T>(ZipArchiveEntry entry, Func<Stream, CancellationToken, Task<T?>> streamToObject, CancellationToken cancellationToken)
    {
        await using var stream = entry.Open();
        return await streamToObject(stream, cancellationToken);
    }

    /// <summary>
    /// Only malformed JSON (JsonReaderException) is reported as a BadRequestException that names
    /// the DTO type.
    /// </summary>
    private static async Task<T?> StreamToDtoObjectAsync<T>(Stream stream, CancellationToken cancellationToken)
    {
        using var reader = new StreamReader(stream);
        var dataModelString = await reader.ReadToEndAsync(cancellationToken);
        try
        {
            return JsonConvert.DeserializeObject<T>(dataModelString);
        }
        catch (JsonReaderException jre)
        {
            throw new BadRequestException(ExceptionHandling.ErrorMessageKeys.MismatchInDataModelType, new Dictionary<string, string>
            {
                {"message", $"mismatch in Dto of type: {typeof(T).Name}" }
            }, jre);
        }
    }

    /// <summary>
    ///     This is copied from:
    ///     https://github.com/dotnet/runtime/blob/2f88710bc4dce864a4de0efe73063f7345cd55ef/src/libraries/System.IO.Compression/src/System/IO/Compression/ZipFile.cs#L256
    ///     to avoid unnecessary string copying when compressing.
    /// </summary>
    private static string EntryFromPath(string entry, int offset, int length, ref char[] buffer, bool appendPathSeparator = false)
    {
        // Windows path separator has no significance on Unix-based paths.
        // Thus if the entry is created looking like:

        // Source: /tmp/root/myProject/myFile.txt
        // Destination: /tmp/from/

        // The resulting archive would have an entry named '\tmp\root\myProject\myFile.txt'
        // $HOME is treated like a single directory name in Unix and if queried the path
        // may be returned with she symbol like '~/'.

        // Trim off any leading Windows/Unix directory separator characters,
        // and inline convert any '\' to '/'.

        while (length > 0)
        {
            // Skips leading separators of either kind. For example, /sub/a.txt at offset 10 with
            // length 10 becomes offset 11 with length 9.
            if (entry[offset] != Path.DirectorySeparatorChar &&
                entry[offset] != Path.AltDirectorySeparatorChar)
            {
                break;
            }

            offset++;
            length--;
        }

        // Only separators were left, as for the base folder itself, so the result is empty, or '/'
        // for a directory.
        if (length == 0)
            return appendPathSeparator ? "/" : string.Empty;

        var lengthWithExtraChar = appendPathSeparator ? length + 1 : length;
        // Grows by doubling, or to the exact size needed if doubling is too small. A 260-char
        // buffer that needs 600 gets a rental of at least 600. The old array goes back to the pool
        // only after the new one is rented.
        if (buffer.Length < lengthWithExtraChar)
        {
            var biggerBuffer = buffer.Length * 2;
            if (biggerBuffer < lengthWithExtraChar)
                biggerBuffer = lengthWithExtraChar; // Ensure the rented array is large enough.
            var prev = buffer;
            buffer = ArrayPool<char>.Shared.Rent(biggerBuffer);
            ArrayPool<char>.Shared.Return(prev);
        }

        entry.CopyTo(offset, buffer, 0, length);
        // Both platform separators become '/', so the name is sub/a.txt on any OS.
        for (var i = 0; i < length; ++i)
        {
            var c = buffer[i];
            if (c == Path.DirectorySeparatorChar ||
                c == Path.AltDirectorySeparatorChar)
                buffer[i] = '/';
        }

        // Uses the extra slot reserved above, so an empty folder named empty becomes empty/.
        if (appendPathSeparator)
            buffer[length] = '/';

        // Uses only the filled prefix, since a pooled array may be longer than needed.
        return new string(buffer, 0, lengthWithExtraChar);
    }
}
