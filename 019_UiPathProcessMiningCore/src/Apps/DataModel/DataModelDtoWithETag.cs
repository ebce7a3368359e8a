namespace UiPath.ProcessMining.Core.Apps.DataModel;

/// <summary>
/// Represents a data model dto (data model tables and view models) with it's etag, as they were when the dto was created.
/// </summary>
public record DataModelDtoWithETag(DataModelDto Content, long ETag);
