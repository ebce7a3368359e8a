namespace Wellano.Common
{
    using System;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Interface I/O (i.e. System.IO.File) helper functions.
    /// </summary>
    public static class IoHelper
    {
        const int MaxTries = 10;
        const int SleepTimeout = 50;

        public static async Task<FileStream?> OpenReadRetryAsync(string path, TimeSpan timeout,
            CancellationToken cancellationToken)
        {
            // DateTime.Now is local time, so a clock change during the wait lengthens or shortens
            // the timeout.
            var end = DateTime.Now + timeout;
            while (DateTime.Now < end && !cancellationToken.IsCancellationRequested)
            {
                try
                {
                    // Only sharing violations are retried; any other IOException, such as a
                    // missing file, leaves this method at once.
                    return new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
                }
                catch (IOException ex) when (ex.IsErrorSharingViolation())
                {
                    // SharingViolation
                    await Task.Delay(100, cancellationToken);
                }
            }

            // Separates cancellation from timeout: cancellation throws, while an expired timeout
            // returns null.
            if (cancellationToken.IsCancellationRequested)
                throw new OperationCanceledException();

            return null;
        }

        public static async Task DeleteDirectoryRetryAsync(string dirName, bool recursive,
            CancellationToken cancellationToken)
        {
            // Up to MaxTries attempts 50 ms apart; a missing directory is not caught, and if every
            // attempt fails the method returns without throwing.
            for (int i = 0; i < MaxTries; ++i)
            {
                try
                {
                    Directory.Delete(dirName, recursive);
                    break;
                }
                catch (IOException ex) when (ex is not DirectoryNotFoundException)
                {
                }
                catch (System.UnauthorizedAccessException)
                {
                }

                await Task.Delay(SleepTimeout, cancellationToken);
            }
        }

        /// <summary>
        /// Opens the file retry for writing or appending.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="fileMode">File mode.</param>
        /// <param name="fileShare">File share.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>The file stream.</returns>
        public static Task<FileStream?> OpenFileRetryWriteAsync(string path, FileMode fileMode, FileShare fileShare,
            CancellationToken cancellationToken)
        {
            EnsureDirectoryExistence(path, fileMode);

            return OpenFileRetryAsync(() => File.Open(path, fileMode, FileAccess.Write, fileShare), cancellationToken);
        }

        /// <summary>
        /// Opens the file retry.
        /// </summary>
        /// <param name="open">The function to call to open.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>The file stream.</returns>
        static async Task<FileStream?> OpenFileRetryAsync(Func<FileStream?> open, CancellationToken cancellationToken)
        {
            // The loop makes MaxTries - 1 guarded attempts; the final open after it is unguarded,
            // so its exception reaches the caller.
            for (int i = 1; i < MaxTries; ++i)
            {
                try
                {
                    return open();
                }
                catch (IOException ex) when (ex.IsErrorSharingViolation())
                {
                }

                await Task.Delay(SleepTimeout, cancellationToken);
            }

            return open();
        }

        /// <summary>
        /// Opens the file retry for reading.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="fileShare">File share.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>The file stream.</returns>
        public static Task<FileStream?> OpenFileRetryReadAsync(string path, FileShare fileShare,
            CancellationToken cancellationToken) => OpenFileRetryAsync(() => File.Open(path, FileMode.Open,
            FileAccess.Read, fileShare), cancellationToken);

        /// <summary>
        /// Only the low 16 bits of HResult are compared; a Win32 error wrapped as 0x80070020
        /// matches code 0x20.
        /// </summary>
        public static bool IsErrorCode(int hResult, int error) => error == (ushort)hResult;

        public static bool IsErrorCode(Exception exception, int error) => IsErrorCode(exception.HResult, error);

        public static bool IsErrorSharingViolation(Exception exception) =>
            IsErrorCode(exception, ErrorCodes.SharingViolation);

        public static bool IsErrorFileExists(Exception exception) =>
            IsErrorCode(exception, ErrorCodes.FileExists);

        public static bool IsErrorBrokenPipe(Exception exception) => IsErrorCode(exception, ErrorCodes.BrokenPipe);

        public static void DeleteFileRetry(string fileName)
        {
            // Same retry policy as the directory delete, but blocking the thread with Thread.Sleep
            // between attempts.
            for (int i = 0; i < MaxTries; ++i)
            {
                try
                {
                    File.Delete(fileName);
                    break;
                }
                catch (IOException ex) when (ex is not DirectoryNotFoundException)
                {
                }
                catch (System.UnauthorizedAccessException)
                {
                }

                Thread.Sleep(SleepTimeout);
            }
        }

        /// <summary>
        /// Synchronous counterpart of OpenFileRetryAsync: MaxTries - 1 guarded attempts, then a
        /// final one whose exception propagates.
        /// </summary>
        static FileStream? OpenFileRetry(Func<FileStream?> open)
        {
            for (int i = 1; i < MaxTries; ++i)
            {
                try
                {
                    return open();
                }
                catch (IOException ex) when (ex.IsErrorSharingViolation())
                {
                }

                Thread.Sleep(SleepTimeout);
            }

            return open();
        }

        public static FileStream? OpenFileRetryRead(string path, FileShare fileShare) => OpenFileRetry(() =>
            File.Open(path, FileMode.Open, FileAccess.Read, fileShare));

        static void CreateDirectory(string path)
        {
            // A bare file name or a root path has no directory part and throws here, so callers
            // cannot create files in the current directory through this path.
            string directory = Path.GetDirectoryName(path);
            if (string.IsNullOrEmpty(directory))
            {
                throw new ArgumentException(
                    $"Could not determine directory name of path '{path}'",
                    nameof(path));
            }

            Directory.CreateDirectory(directory);
        }

        /// <summary>
        /// Opens an existing file for reading/writing or creates a new file for reading/writing.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>The file stream.</returns>
        public static FileStream? OpenOrCreateFileRetryReadWrite(string path)
        {
            CreateDirectory(path);

            return OpenFileRetry(() => File.Open(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None));
        }

        public static FileStream? OpenFileRetryAppend(string path, FileShare fileShare)
        {
            CreateDirectory(path);

            return OpenFileRetry(() => File.Open(path, FileMode.Append, FileAccess.Write, fileShare));
        }

        internal static void EnsureDirectoryExistence(string path, FileMode fileMode)
        {
            // Only modes that may create the file need its parent directory; Open and Truncate
            // fail anyway if the file is absent.
            switch (fileMode)
            {
                case FileMode.CreateNew:
                case FileMode.Create:
                case FileMode.OpenOrCreate:
                case FileMode.Append:
                    CreateDirectory(path);
                    break;
                case FileMode.Open:
                case FileMode.Truncate:
                    break;
                default:
                    // Note: file.Open will validate the mode and throw if it's invalid.
                    break;
            }
        }

        /// <summary>
        /// Opens the file retry write.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="fileMode">File mode.</param>
        /// <param name="fileShare">File share.</param>
        /// <returns>The file stream.</returns>
        /// <exception cref="FileExistsException">File exists.</exception>
        public static FileStream? OpenFileRetryWrite(string path, FileMode fileMode, FileShare fileShare)
        {
            EnsureDirectoryExistence(path, fileMode);

            try
            {
                return OpenFileRetry(() => File.Open(path, fileMode, FileAccess.Write, fileShare));
            }
            catch (IOException ex) when (ex.IsErrorFileExists())
            {
                // Rewraps "file exists", which CreateNew raises, keeping the original HResult.
                throw new FileExistsException(path, ex.HResult);
            }
        }

        /// <summary>
        /// Copies all the files from a specified source directory to a destination directory, and, optionally, its
        /// subdirectories.
        /// </summary>
        /// <param name="sourcePath">The path of the source directory.</param>
        /// <param name="destinationPath">The path of the destination directory.</param>
        /// <param name="recursive">Copy recursively.</param>
        public static void CopyDirectory(in string sourcePath, in string destinationPath, in bool recursive)
        {
            var source = new DirectoryInfo(sourcePath);
            if (!source.Exists)
                throw new DirectoryNotFoundException("Source directory not found: " + source.FullName);

            // Subdirectories are listed before the destination is created, so copying into a
            // subfolder of the source does not pick up the new folder.
            var subdirectories = recursive ? source.GetDirectories() : Array.Empty<DirectoryInfo>();

            // Create the destination directory
            Directory.CreateDirectory(destinationPath);

            // Get the files in the source directory
            foreach (var file in source.GetFiles())
            {
                string targetFilePath = Path.Combine(destinationPath, file.Name);
                // Existing destination files are not overwritten; a clash throws and stops the
                // copy partway.
                File.Copy(file.FullName, targetFilePath, overwrite: false);
            }

            foreach (var subDir in subdirectories)
            {
                string newDestinationDir = Path.Combine(destinationPath, subDir.Name);
                string fullName = subDir.FullName;
                CopyDirectory(fullName, newDestinationDir, recursive);
            }
        }

        /// <summary>
        /// Defaults to the codes of the platform it runs on.
        /// </summary>
        public static IErrors ErrorCodes { private get; set; } = OperatingSystem.IsWindows() ? new WindowsIoErr() : new UnixIoErr();
    }
}
