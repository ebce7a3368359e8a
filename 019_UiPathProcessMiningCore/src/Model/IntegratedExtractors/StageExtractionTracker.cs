using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Model.IntegratedExtractors;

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
