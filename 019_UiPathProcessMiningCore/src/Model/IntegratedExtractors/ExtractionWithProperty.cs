using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Model.IntegratedExtractors;

/// <summary>
/// An extraction with the stage, app, tenant and source facts read beside it, as telemetry reports
/// them.
/// </summary>
public record ExtractionWithProperty
{
    public Extraction Extraction { get; init; } = null!;
    public StageId StageId { get; init; }
    public StageType StageType { get; init; }
    public AppId AppId { get; init; }
    public string AppTypeKey { get; init; } = string.Empty;
    public IngestionId? LastIngestionId { get; init; }
    public ProcessTreeId? ProcessTreeId { get; init; }
    public ConnectionType SourceType { get; init; }
    public TenantId TenantId { get; init; }
    public OrganizationId? OrganizationId { get; init; }
    public bool HasAdditionalTables { get; init; }
    public string ConnectorKey { get; init; } = string.Empty;
    public bool IsSystemError { get; init; }
}
