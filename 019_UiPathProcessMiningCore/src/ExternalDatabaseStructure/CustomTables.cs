/*
 * Defines the shapes of temporary job query tables: each record passes its table name to the base
 * constructor and exposes columns as properties that build a new column bound to the current
 * instance on every read. Most column names come from Insights.Jobs, so these columns match the
 * source job columns by name.
 */
using static UiPath.ProcessMining.Core.ExternalDatabaseStructure.AutomationCte;
using System.Diagnostics.CodeAnalysis;

#nullable enable
namespace UiPath.ProcessMining.Core.ExternalDatabaseStructure;

[ExcludeFromCodeCoverage]
public record JobsWithPidCteLrwf
    : JobsWithPidCteLogMonitor
{
    /// <summary>
    /// The column name is the property's own name through nameof, so renaming this property changes
    /// the column name as well.
    /// </summary>
    public DerivedColumn RecentJobsCount => new(this, nameof(RecentJobsCount));
    public ExternalColumn ParentJobKey => new(this, Insights.Jobs.ParentJobKey.ColumnName);
    /// <summary>
    /// The name is taken from CountChildrenJobs, reached through the static import, so it stays the
    /// same as that table's JobCount column.
    /// </summary>
    public ExternalColumn JobCount => new(this, CountChildrenJobs.JobCount.ColumnName);
}
[ExcludeFromCodeCoverage]
public record CountChildrenJobsCteLrwf
    : ExternalTable
{
    public CountChildrenJobsCteLrwf(): base("count_children_jobs") { }
    public DerivedColumn JobCount => new(this, nameof(JobCount));
    public ExternalColumn ParentJobKey => new(this, Insights.Jobs.ParentJobKey.ColumnName);
}

[ExcludeFromCodeCoverage]
public record JobsRootParentCteLrwf
    : ExternalTable
{
    public JobsRootParentCteLrwf(): base("JOBS_ROOT_PARENT") { }
    /// <summary>
    /// Unlike the other derived columns here, this name is a fixed literal and does not follow the
    /// property name.
    /// </summary>
    public DerivedColumn RootParent => new (this, "ROOTPARENT");
    public ExternalColumn Folder => new (this, Insights.Jobs.Folder.ColumnName);
    public ExternalColumn FolderId => new (this, Insights.Jobs.FolderId.ColumnName);
    public ExternalColumn JobKey => new (this, Insights.Jobs.JobKey.ColumnName);
    public ExternalColumn StartTime => new (this, Insights.Jobs.StartTime.ColumnName);
    public ExternalColumn EndTime => new (this, Insights.Jobs.EndTime.ColumnName);
}

[ExcludeFromCodeCoverage]
public record SelectedJobsForIngestionCte : ExternalTable
{
    public SelectedJobsForIngestionCte() : base("selected_jobs") { }
    public ExternalColumn Id => new (this, Insights.Jobs.Id.ColumnName);

    public ExternalColumn JobKey => new(this, Insights.Jobs.JobKey.ColumnName);
}
