using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Model.IntegratedExtractors;

/// <summary>
/// An extraction with what its stage, app, source connection and tenant tell about it.
/// </summary>
public class ExtractionWithProperty
{
    public Extraction Extraction { get; set; }
    public StageType StageType { get; set; }
    public AppId AppId { get; set; }
    public string AppTypeKey { get; set; }
    public IngestionId? LastIngestionId { get; set; }
    public ProcessTreeId? ProcessTreeId { get; set; }
    public ConnectionType SourceType { get; set; }
    public OrganizationId? OrganizationId { get; set; }
    public TenantId TenantId { get; set; }
    public StageId StageId { get; set; }

    /// <summary>
    /// Read from the extraction's stored parameters; false when it has none.
    /// </summary>
    public bool HasAdditionalTables => ExtractionJobDto.ToExtractionParameters(Extraction)?.AdditionalTables?.Count > 0;

    public string? ConnectorKey => ExtractionJobDto.ToExtractionParameters(Extraction)?.ConnectorKey;
}

/// <summary>
/// The extractions of one stage, and which of them had their status changed since they were read.
/// </summary>
public class StageExtractionTracker(IReadOnlyList<ExtractionWithProperty> extractions)
{
    private readonly HashSet<ExtractionId> _updated = [];

    public IReadOnlyList<ExtractionWithProperty> ExtractionWithPropertiesList { get; } = extractions;

    public void MarkUpdated(ExtractionId id) => _updated.Add(id);

    public bool IfExtractionUpdated(ExtractionId id) => _updated.Contains(id);
}
