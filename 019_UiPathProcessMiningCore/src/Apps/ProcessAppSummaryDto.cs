using System.Diagnostics.CodeAnalysis;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model.DataPipeline;
using UiPath.ProcessMining.Core.Model.Permissions;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Model.Transformation;

namespace UiPath.ProcessMining.Core.Apps;

// The DTOs used to be nested inside the Services classes (at UiPath.ProcessMining.Services.Apps.ProcessAppDetailsService.ProcessAppSummaryDto),
// which got them the "UiPath.ProcessMining." prefix. We're moving them to a more sensible place,
// but clients (mainly Orchestrator) are already serializing and deserializing them, cross-service.
// After the move, both the old & new serialization keys are accepted by the new server (.Services).
// We don't support bumping the server to .Services and not .Core, however, because that would break the reverse type anyway (e.g. SingleProcessAppSummaryDto was moved to .Core too).

/// <summary>
/// Contains information about process and related assets
/// </summary>
/// <remarks>
/// <para>
/// Before adding a property here, ask yourself these two questions:
/// <list type="number">
/// <item><description>Will this be used by external apps? (e.g. Orchestrator)</description></item>
/// <item><description>Is it not just need, but the cheapest possible way to get it? (bearing in mind that caching will be used)</description></item>
/// </list>
/// </para>
/// <para>
/// If the answer is no to either of these, consider whether you actually need it here.
/// </para>
/// </remarks>
// The name is a bit misleading for the record being used to return details as well (see .Services), but renaming would create confusion with the DTOs which are actually used by Orchestrator.
public record ProcessAppSummaryDto
{
    public AppId Id { get; init; }
    public string Name { get; init; } = string.Empty;

    /// <summary>
    /// Unlike the neighbouring members, Type and TypeVersion can be reassigned after construction,
    /// so code holding a shared instance may see them change.
    /// </summary>
    public string Type { get; set; } = string.Empty;
    public string TypeVersion { get; set; } = string.Empty;

    public AppStatus AppStatus { get; init; }
    public string Description { get; init; } = string.Empty;

    public ProcessAppActions Actions { get; init; }
    public IngestionSummaryDto? SuccessfulIngestion { get; init; }
    public IngestionSummaryDto? LastIngestion { get; init; }

    public BuildStatusDto? BuildStatus { get; init; }
    public DateTime? LastStatusChange { get; init; }

    /// <summary>
    /// Null and an empty sequence are different states here; copies made below reference the same
    /// sequence instance.
    /// </summary>
    public IEnumerable<KpiDto>? PrecomputedValues { get; init; }

    /// <summary>
    /// Being required, this must be set in every object initializer; only the copy constructor
    /// below bypasses that check.
    /// </summary>
    public required DataSourceSettings DataSourceSettings { get; init; }

    /// <summary>
    /// <b>Important!</b>
    /// Each Dev needs to be initialized only once. This is because, currently, Devs are connected to the data of the Tenant.
    /// To achieve the least amount of state changes, we are not creating a new Dev on a source change.
    /// </summary>
    public required bool DevStageNeedsToBeCreated { get; init; }

    public DatasetId? DatasetId { get; init; }

    // Plugins may take this into account when determining their own behavior.
    // In particular, if this object is "crossfolder" (i.e. according to the Orchestrator context),
    // by default, we won't try to create Orchestrator resources (e.g. queues) in it.
    // This behavior may be configurable/adjustable in the future.
    //
    // Note: we may obsolete this in the future in favor of a hypothetical DataSource.OrchestratorFolderKey. In the HTTP API request, the various fields are nested in the DataSource object, but in this one, it's all flat,
    // which is probably the reason DevStageNeedsToBeCreated didn't follow the same pattern. However, having a nested object here would also work,
    // and would be nicer. We keep both for now because for an Agentic crossfolder process, the DataSource folder is not the same as the app folder,
    // and so we will need to report the app folder back.
    public string DefaultObject { get; init; }

    public CreatedByService CreatedByService { get; init; }

    public bool IsPublished { get; init; }

    /// <summary>
    /// Returns an object whose runtime type is exactly ProcessAppSummaryDto, so subtype members are
    /// dropped; reference members are shared with the source, not cloned.
    /// </summary>
    public static ProcessAppSummaryDto SlicingCopy(ProcessAppSummaryDto processAppSummaryDto) => new(processAppSummaryDto);

    /// <summary>
    /// Declaring the copy constructor removes the implicit parameterless one, so it is restated for
    /// object initializers and deserialization.
    /// </summary>
    public ProcessAppSummaryDto()
    {
    }

    // Special constructor used for "slicing" a record (see https://en.wikipedia.org/wiki/Object_slicing )
    // This allows us to "cast" a subtype to a type in a polymorphism-friendly way.
    // Without using, e.g., SingleProcessAppSummaryDto would no longer serialize the right/intended fields, once cast to ProcessAppSummaryDto
    [SetsRequiredMembers]
    protected ProcessAppSummaryDto(ProcessAppSummaryDto original)
    {
        // This replaces the record's built-in copy constructor, so with-expressions and derived
        // records' copies also run through it. Any member not assigned here is reset to its
        // default in all of them. [SetsRequiredMembers] lets callers skip the required
        // initializers, so DataSourceSettings and DevStageNeedsToBeCreated must be assigned here.
        Id = original.Id;
        Name = original.Name;
        Type = original.Type;
        TypeVersion = original.TypeVersion;
        AppStatus = original.AppStatus;
        Description = original.Description;
        Actions = original.Actions;
        SuccessfulIngestion = original.SuccessfulIngestion;
        LastIngestion = original.LastIngestion;
        BuildStatus = original.BuildStatus;
        LastStatusChange = original.LastStatusChange;
        PrecomputedValues = original.PrecomputedValues;
        DataSourceSettings = original.DataSourceSettings;
        DevStageNeedsToBeCreated = original.DevStageNeedsToBeCreated;
        DatasetId = original.DatasetId;
        DefaultObject = original.DefaultObject;
        CreatedByService = original.CreatedByService;
        IsPublished = original.IsPublished;
    }
}
