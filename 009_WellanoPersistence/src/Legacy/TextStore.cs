using Wellano.Common;
using Wellano.Logging;

using System;
using System.IO;
using System.Text;

namespace Wellano.Persistence.Legacy
{
    /// <summary>
    /// Provides support for persisting data as UTF-8 encoded text files.
    /// </summary>
    /// <remarks>
    /// <see cref="TextStore"/> derives from <see cref="BinaryStore"/> and adds operations that convert between in-memory text 
    /// and its serialized form.
    /// </remarks>
    /// <param name="baseDirectory">The directory that serves as the root for all store contents. Cannot be null or empty.</param>
    /// <param name="logger">The logger used to record warnings and errors for storage operations. Cannot be null.</param>
    public abstract class TextStore(string baseDirectory, LoggerBase logger) : BinaryStore(baseDirectory, logger)
    {
        /// <summary>
        /// Writes text content to a file at the specified path using the provided <see cref="TextWriter"/> callback.
        /// </summary>
        /// <remarks>
        /// Uses UTF-8 (without BOM). 
        /// Unlike <see cref="PutToPath(string, bool, Action{Stream})"/>, this method is hard-wired to the <see cref="StreamWriter"/>.
        /// </remarks>
        /// <param name="path">
        /// The absolute file path to write.
        /// The containing directory must exist.
        /// </param>
        /// <param name="createNew">
        /// If <c>true</c>, throws <see cref="IOException"/> when the target file already exists;
        /// if <c>false</c>, overwrites any existing file.
        /// </param>
        /// <param name="Write">
        /// A callback that writes the textual content to the provided <see cref="StreamWriter"/>.
        /// Must not be <c>null</c>.
        /// </param>
        /// <exception cref="DirectoryNotFoundException">Thrown if the target directory does not exist.</exception>
        /// <exception cref="IOException">
        /// Thrown if the file already exists and <paramref name="createNew"/> is <c>true</c>, 
        /// or if an I/O error occurs during creation or writing.
        /// </exception>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="path"/> or <paramref name="Write"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException">Thrown if <paramref name="path"/> is not a valid, writable path.</exception>
        /// <exception cref="UnauthorizedAccessException">Thrown if the process lacks sufficient permission to create or write the file or directory.</exception>
        protected static void PutToPath(string path, bool createNew, Action<TextWriter> Write)
        {
            // BinaryStore.PutToPath owns the stream, opening and closing it and applying
            // createNew.
            BinaryStore.PutToPath(path, createNew, stream =>
            {
                // leaveOpen is true because BinaryStore disposes the stream itself. Ending this
                // using block flushes the writer's 4096-character buffer before that happens.
                using (var writer = new StreamWriter(stream, Wellano.Common.Encoding.Utf8NoPreamble.Instance, 4096, leaveOpen: true))
                {
                    // The callback must not keep the writer, because the writer is disposed right
                    // after the callback returns.
                    Write(writer);
                }
            });
        }

        /// <summary>
        /// Writes text to the specified name as a storage entry.
        /// </summary>
        /// <remarks>
        /// If an entry with the specified name already exists, it is overwritten.
        /// </remarks>
        /// <param name="name">
        /// The name of the entry to write.
        /// This will be converted to an absolute storage path.
        /// </param>
        /// <param name="text">The text content to write to the file.</param>
        /// <exception cref="IOException">
        /// Write access is denied.
        /// - or -
        /// An I/O error, such as a network error or the file system being full,
        ///  occurred while creating or writing to the file identified by the specified name.
        /// </exception>
        public void PutText(string name, string text)
        {
            // An existing entry is always overwritten. A null text writes an empty file, because
            // TextWriter.Write ignores a null string.
            PutToPath(ToPath(name), false, textWriter => textWriter.Write(text));
        }

        /// <summary>
        /// Reads text content from a file at the specified path using the provided <see cref="TextReader"/> callback; 
        /// returns the default value for <typeparamref name="T"/> if the file cannot be opened.
        /// </summary>
        /// <remarks>
        /// Uses UTF-8 (without BOM) and detects encoding from byte order marks if present. 
        /// Unlike <see cref="GetFromPath{T}(string, Func{Stream, T})"/>, this method is hard-wired to the <see cref="StreamReader"/>.
        /// </remarks>
        /// <param name="path">
        /// The absolute file path to read; must refer to a regular file.
        /// </param>
        /// <param name="Read">A callback that receives a <see cref="StreamReader"/> over the file and returns a value of type <typeparamref name="T"/>; must not be <c>null</c>.</param>
        /// <typeparam name="T">
        /// The type produced by the <paramref name="Read"/> method. 
        /// If the underlying file does not exist, the default value of <typeparamref name="T"/> is returned.
        /// </typeparam>
        /// <returns>
        /// The value returned by the <paramref name="Read"/> method if the file exists and is successfully opened; 
        /// otherwise, <c>default(<typeparamref name="T"/>)</c>.
        /// </returns>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="Read"/> is <c>null</c>.</exception>
        /// <exception cref="IOException">Thrown when an I/O error occurs.</exception>
        /// <exception cref="UnauthorizedAccessException">Thrown when the caller lacks permission to read the file.</exception>
        protected static T? Get<T>(string path, Func<TextReader, T>? Read)
        {
            // The check runs before any file is opened, so an invalid call holds no file handle.
            if (Read == null) throw new ArgumentNullException(nameof(Read));

            using var stream = TryOpenRead(path);
            // A null stream means the file could not be opened. Callers then get default(T), which
            // is null for reference types.
            if (stream == null) return default;

            TextReader textReader;
            try
            {
                // This constructor still detects a byte order mark if one is present, so files
                // with a BOM or in UTF-16 are decoded accordingly.
                textReader = new StreamReader(stream, Wellano.Common.Encoding.Utf8NoPreamble.Instance);
            }
            catch
            {
                stream.Dispose();
                throw;
            }
            // Using declarations dispose in reverse order. The reader is disposed first and closes
            // the stream, so the stream's own using has nothing left to do.
            using var _ = textReader;

            // Read must consume the reader before it returns, because the reader and file are
            // closed as soon as Get returns. A lazily evaluated result would fail later.
            return Read(textReader);
        }

        /// <summary>
        /// Reads and returns the entire text content of a file at the specified path; 
        /// returns <c>null</c> if the file cannot be opened.
        /// </summary>
        /// <remarks>
        /// Uses UTF-8 (without BOM) and detects encoding from byte order marks if present. 
        /// Unlike <see cref="GetFromPath{T}(string, Func{Stream, T})"/>, this method is hard-wired to the <see cref="StreamReader"/>.
        /// </remarks>
        /// <param name="path">
        /// The absolute file path to read; must refer to a regular file.
        /// If the target does not exist returns <c>null</c>.
        /// </param>
        /// <returns>
        /// The full text contents of the file if it exists and is successfully opened; 
        /// otherwise, <c>null</c>.
        /// </returns>
        /// <exception cref="UnauthorizedAccessException">The caller does not have the required permission to access the file.</exception>
        /// <exception cref="IOException">An I/O error occurred during file access.</exception>
        protected static string? GetTextFromPath(string path)
        {
            // Null means the file could not be opened. An existing empty file gives an empty
            // string, so a missing file can be told apart from an empty one.
            return Get<string>(path, textTeader => textTeader.ReadToEnd());
        }
    }
}
