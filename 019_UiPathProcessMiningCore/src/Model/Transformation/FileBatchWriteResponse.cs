namespace UiPath.ProcessMining.Core.Model.Transformation;

/// <summary>
/// Result of a batch write: the new etag of each written file, by path.
/// </summary>
public record FileBatchWriteResponse(IDictionary<string, FileEtagDetailsDto> Files);
