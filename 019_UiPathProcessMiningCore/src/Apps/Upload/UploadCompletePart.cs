/*
 * Record that pairs a block id with its ETag; CompleteUploadItem collects these as its parts.
 */
namespace UiPath.ProcessMining.Core.Apps.Upload;

public record UploadCompletePart(string BlockId, string ETag);
