/*
 * Records for process app data: a single-app summary adding restricted fields and extraction
 * parameters, a minimal id/tenant/status-change view, and an app-to-Orchestrator-folder-key
 * pairing.
 */
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Apps;

public record SingleProcessAppSummaryDto : ProcessAppSummaryDto
{
    /// <summary>
    /// Defaults to an empty array, so readers get an empty collection rather than null when this is
    /// left unset.
    /// </summary>
    public IReadOnlyCollection<FieldId> RestrictedFields { get; init; } = Array.Empty<FieldId>();

    public ConfigurableExtractionParametersDto ExtractionParameters { get; init; }
}

public record ProcessAppMinimalSummaryDto
{
    public AppId Id { get; init; }
    public TenantId TenantId { get; init; }
    public DateTime? LastAppStatusChange { get; init; }
}

public record AgenticProcessAppFolderKeyDto
{
    public AppId Id { get; init; }
    public Guid OrchestratorFolderKey { get; init; }
}
