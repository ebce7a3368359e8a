namespace UiPath.ProcessMining.Core.Model.Transformation;

/// <summary>
/// One file of a batch write: its path, content and the etag it was last read with.
/// </summary>
public record FileWriteRequest(string Path, byte[] Content, long ETag);
