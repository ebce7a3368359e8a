/*
 * Record that identifies one block of an upload by file name, upload id and block id.
 */
namespace UiPath.ProcessMining.Core.Apps.Upload;

public record UploadPartItem(string FileName, string UploadId, string BlockId);
