namespace UiPath.ProcessMining.Core.Model.DataPipeline;

/// <summary>
/// Base of the credentials a data pipeline hands to its warehouse.
/// </summary>
public abstract record WarehouseCredentials;

/// <summary>
/// One data platform of an ELT workspace.
/// </summary>
public record DataPlatformDto(DataPlatformKind Kind);
