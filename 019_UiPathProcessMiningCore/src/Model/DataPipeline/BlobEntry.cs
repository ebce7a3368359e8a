/*
 * Immutable record describing one stored blob: its container, path, table name and item type, with
 * size and timestamps optional and a Uri for downloading.
 */
namespace UiPath.ProcessMining.Core.Model.DataPipeline;

public record BlobEntry(
    string ContainerName,
    string FullPath,
    string TableName,
    long? Size,
    BlobItemType ItemType,
    DateTime? CreatedOn,
    DateTime? LastModified,
    Uri DownloadInfo);
