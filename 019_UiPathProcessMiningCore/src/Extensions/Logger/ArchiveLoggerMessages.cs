/*
 * Error logging for archive extraction: entries skipped because the name is too long or the path
 * falls outside the destination directory, and a failed zip-to-tar conversion. Each method is an
 * ILogger extension whose body the LoggerMessage generator writes.
 */
namespace UiPath.ProcessMining.Core.Extensions.Logger
{
    using Microsoft.Extensions.Logging;
    using System;
    public static partial class ArchiveLoggerMessages
    {
        [LoggerMessage(Level = LogLevel.Error, Message = "Skipping entry {EntryFullName} as it is too long", EventId = 1102)]
        public static partial void ArchiveEntryNameTooLong(this ILogger logger, string entryFullName);

        [LoggerMessage(Level = LogLevel.Error, Message = "Error while extracting zip to tar", EventId = 1103)]
        public static partial void ArchiveErrorConvertingZipToTar(this ILogger logger, Exception ex);

        /// <summary>
        /// Placeholders bind to parameters by name, ignoring case, so {EntryFullName} takes
        /// entryFullName; all four path strings appear in the text.
        /// </summary>
        [LoggerMessage(Level = LogLevel.Error, Message = "Skipping entry {EntryFullName}: it is outside of the target directory {DestinationDirectory} (full path {FullPath}) is not a sub-path of {ExpectedDestinationDirectory}", EventId = 1101)]
        public static partial void TargetOutsideDestinationDirectory(this ILogger logger, string entryFullName, string destinationDirectory, string fullPath, string expectedDestinationDirectory);
    }
}
