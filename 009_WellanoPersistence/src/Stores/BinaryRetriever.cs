/*
 * Reads files and streams as a lazy sequence of tasks, each delivering the next chunk of up to 64
 * KiB. It also gives subclasses logging helpers that tag entries with LogSource and format
 * messages with the invariant culture. The path-based methods open the file for reading while
 * letting others read and write it. They dispose the file when enumeration ends or the enumerator
 * is disposed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Common;
using Wellano.Logging;

namespace Wellano.Persistence.Stores
{
    public class BinaryRetriever
    {
        protected ILog Logger { get; }

        protected virtual string LogSource => nameof(BinaryRetriever);

        public BinaryRetriever(in ILog logger)
        {
            Logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        protected void Log(in LogLevel level, in string message)
        {
            Logger.Log(DateTime.UtcNow, LogSource, level, message);
        }

        protected void Log(in LogLevel level, in FormattableString message)
        {
            Logger.Log(DateTime.UtcNow, LogSource, level, FormattableString.Invariant(message));
        }

        protected void Log(in Exception ex, in FormattableString message)
        {
            Logger.Log(LogSource, ex, FormattableString.Invariant(message));
        }

        protected static FileStream OpenRead(in string path)
        {
            return IoHelper.OpenFileRetryRead(path, FileShare.ReadWrite);
        }

        private readonly static Task<ArraySegment<byte>> CompletedTaskWithArraySegment = Task.FromResult(new ArraySegment<byte>(Array.Empty<byte>()));

        private const int ReadBufferSize = 65536;

#pragma warning disable CA1822 // Mark members as static

        /// <summary>
        /// Every task reads into one shared buffer and sets dataAvailable, which the loop checks
        /// before yielding another task. A caller must therefore await each task and use its
        /// segment before advancing. The last task yields an empty segment, which marks the end.
        /// </summary>
        public static IEnumerable<Task<ArraySegment<byte>>> GetChunksFromStreamAsync(Stream stream, CancellationToken cancellationToken)
#pragma warning restore CA1822 // Mark members as static
        {
            var readBuffer = new byte[ReadBufferSize];
            var dataAvailable = true;

            while (dataAvailable)
            {
                async Task<ArraySegment<byte>> readTask()
                {
                    var readByteCount = await stream.ReadAsync(readBuffer, 0, ReadBufferSize, cancellationToken);
                    dataAvailable = 0 < readByteCount;
                    return new ArraySegment<byte>(readBuffer, 0, readByteCount);
                }

                yield return readTask();
            }
        }

        /// <summary>
        /// Because this is an iterator, the file is opened only on the first MoveNext. A missing
        /// file or directory yields a single completed empty segment instead of throwing, while
        /// other open errors propagate.
        /// </summary>
        public static IEnumerable<Task<ArraySegment<byte>>> TryGetChunksFromPathAsync(string path, CancellationToken cancellationToken)
        {
            Stream? stream = null;
            var opened = false;

            try
            {
                stream = OpenRead(path);
                opened = true;
            }
            catch (DirectoryNotFoundException)
            {
                // well, .. files can/could also not work due to wrong path/dir issues ..
            }
            catch (FileNotFoundException)
            {
            }

            if (!opened)
            {
                yield return CompletedTaskWithArraySegment;
                yield break;
            }

            try
            {
                foreach (var chunk in GetChunksFromStreamAsync(stream!, cancellationToken))
                {
                    yield return chunk;
                }
            }
            finally
            {
                stream!.Dispose();
            }
        }

        /// <summary>
        /// Unlike TryGetChunksFromPathAsync, open failures here propagate to the caller on first
        /// enumeration.
        /// </summary>
        public static IEnumerable<Task<ArraySegment<byte>>> GetChunksFromPathAsync(string path, CancellationToken cancellationToken)
        {
            using var stream = OpenRead(path);

            foreach (var chunkTask in GetChunksFromStreamAsync(stream, cancellationToken))
            {
                yield return chunkTask;
            }
        }
    }
}
