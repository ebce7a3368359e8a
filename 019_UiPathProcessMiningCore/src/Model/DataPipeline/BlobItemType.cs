/*
 * Tells a directory entry from a file entry; Directory is 0.
 */
namespace UiPath.ProcessMining.Core.Model.DataPipeline;

public enum BlobItemType
{
    Directory,
    File
}
