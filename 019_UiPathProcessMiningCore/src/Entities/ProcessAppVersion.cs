/*
 * Two entity classes for app type templates: a published version with its model and sample data
 * settings, and its metadata rows, each linked to one version through AppVersionId.
 */
namespace UiPath.ProcessMining.Core.Entities;

/// <summary>
/// A published version of an app type (a template), global when Tenant is Empty.
/// </summary>
public class ProcessAppVersion
{
    public Guid Id { get; set; }
    public string AppTypeKey { get; set; } = null!;
    public TenantId Tenant { get; set; }
    public string Version { get; set; } = null!;
    public bool VersionIsCurrent { get; set; }
    public DateTime PublishTime { get; set; }
    public string DefaultName { get; set; } = null!;
    public string DefaultDescription { get; set; } = null!;
    public string Model { get; set; } = null!;
    public string? Metadata { get; set; }
    public string ReleaseNotes { get; set; } = null!;
    public string SampleFileNames { get; set; } = null!;
    public bool SampleDataBlobsReady { get; set; }
    public string? DataMapping { get; set; }
    public string? SampleDataMapping { get; set; }
    /// <summary>
    /// Starts empty; these classes do not override Equals, so the set tells rows apart by
    /// reference.
    /// </summary>
    public ICollection<ProcessAppVersionMetadata> MetadataProperties { get; } = new HashSet<ProcessAppVersionMetadata>();
}

/// <summary>
/// One named metadata property of an app type version.
/// </summary>
public class ProcessAppVersionMetadata
{
    /// <summary>
    /// Holds the Id of the version that ProcessAppVersion points to.
    /// </summary>
    public Guid AppVersionId { get; set; }
    public string PropertyName { get; set; } = null!;
    public string PropertyValue { get; set; } = null!;
    public string AppTypeKey { get; set; } = null!;
    public TenantId Tenant { get; set; }
    public DateTime PublishTime { get; set; }
    public ProcessAppVersion ProcessAppVersion { get; set; } = null!;
}
