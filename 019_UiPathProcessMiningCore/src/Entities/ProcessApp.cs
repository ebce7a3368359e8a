/*
 * Holds a process app's stored state: its id and tenant, its definition and settings as JSON text,
 * its build and publish status, and child collections for edits, permissions, publications,
 * stages, user data, restricted fields and rule sets. The constructor creates every collection as
 * an empty HashSet and sets both JSON strings to an empty object, so a new instance exposes no
 * null collections or JSON. Subclasses can override CreatedByService to change the default origin.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Model.Entities;
using UiPath.ProcessMining.Core.Model.Transformation;

namespace UiPath.ProcessMining.Core.Entities;

public class ProcessApp : IEntityWithId<AppId>, IEntityWithTenant
{
    /// <summary>
    /// null! only silences the nullable warning, so Name stays null until a caller assigns it.
    /// </summary>
    public string Name { get; set; } = null!;

    /// <summary>
    /// Init-only, so the type key can be set only at construction or in an object initializer.
    /// </summary>
    public string AppTypeKey { get; init; } = string.Empty;

    public string AppTypeVersion { get; set; } = string.Empty;
    /// <summary>
    /// Starts as true on a new instance.
    /// </summary>
    public bool DbtChangedSinceLastPublish { get; set; } = true;
    
    /// <summary>
    /// Virtual so AgenticProcessApp can replace the ProcessMining default with Maestro.
    /// </summary>
    public virtual CreatedByService CreatedByService { get; set; } = CreatedByService.ProcessMining;

    public ProcessApp()
    {
        Permissions = new HashSet<ProcessAppPermission>();
        Edits = new HashSet<ProcessAppEdit>();
        Publications = new HashSet<ProcessAppPublication>();
        ConfiguredRestrictedFields = new HashSet<ConfiguredRestrictedField>();
        ConfiguredRestrictedFieldAssignments = new HashSet<ConfiguredRestrictedFieldAssignment>();
        Stages = new HashSet<Stage>();
        // An empty JSON object rather than an empty string, so the text parses as JSON from the
        // start.
        Json = "{}";
        RestrictedFields = new HashSet<RestrictedField>();
        ConfiguredSetOfRules = new HashSet<ConfiguredSetOfRules>();
        SetOfRules = new HashSet<SetOfRules>();
        AppSettings = "{}";
        UserDataEntries = new HashSet<UserDataEntry>();
    }

    public AppId Id { get; init; }
    public TenantId Tenant { get; init; }

    public string Json { get; set; }
    public AppStatus Status { get; set; }
    public string AppSettings { get; set; }

    public string? Description { get; set; }
    public string? Kpi1Name { get; set; }
    public string? Kpi2Name { get; set; }

    public DateTime LastAppStatusChange { get; set; }

    public BuildStatus LastBuildStatus { get; set; }
    public DateTime? LastBuildStatusChange { get; set; }
    
    public bool? DevEnvIsInitialized { get; set; }
    public bool? DevEnvForceFullRebuild { get; set; }

    /// <summary>
    /// These collections are get-only: callers add and remove items but cannot swap out the set
    /// created in the constructor.
    /// </summary>
    public ICollection<ProcessAppEdit> Edits { get; }
    public ICollection<ProcessAppPermission> Permissions { get; }
    public ICollection<ProcessAppPublication> Publications { get; }

    public ICollection<Stage> Stages { get; }
    public ICollection<UserDataEntry> UserDataEntries { get; }

    public int? SchemaVersion { get; set; }
    public ICollection<ConfiguredRestrictedField> ConfiguredRestrictedFields { get; }
    public ICollection<ConfiguredRestrictedFieldAssignment> ConfiguredRestrictedFieldAssignments { get; }
    public ICollection<RestrictedField> RestrictedFields { get; }

    public ICollection<ConfiguredSetOfRules> ConfiguredSetOfRules { get; }
    public ICollection<SetOfRules> SetOfRules { get; }
    public DataSourceType DataSourceType { get; set; }
    public DateTime? LastPublishedDbtTimestamp { get; set; }
    public DateTime? LastPublishedProcessTreeTimestamp { get; set; }
    public BuildId? ActiveBuildId { get; set; }
    public Guid? OrchestratorFolderKey { get; set; }
}   
