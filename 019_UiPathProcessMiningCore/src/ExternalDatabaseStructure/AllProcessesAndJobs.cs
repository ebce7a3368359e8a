using System.Diagnostics.CodeAnalysis;

namespace UiPath.ProcessMining.Core.ExternalDatabaseStructure;


/// <summary>
/// Contains column definitions for the all_processes_and_jobs CTE table in the external database.
/// </summary>
[ExcludeFromCodeCoverage]
public record AllProcessesAndJobs() : ExternalTable("all_processes_and_jobs")
{
    /// <summary>
    /// TenantKey column - guid
    /// </summary>
    public ExternalColumn TenantKey => new(this, Insights.Jobs.TenantKey.ColumnName);

    /// <summary>
    /// FolderId column - int64
    /// </summary>
    public ExternalColumn FolderId => new(this, Insights.Jobs.FolderId.ColumnName);

    /// <summary>
    /// Folder column - string up to 512 characters
    /// </summary>
    public ExternalColumn Folder => new(this, Insights.Jobs.Folder.ColumnName);

    /// <summary>
    /// DisplayName column - string up to 512 characters
    /// </summary>
    public ExternalColumn DisplayName => new(this, Insights.Jobs.DisplayName.ColumnName);

    /// <summary>
    /// ProcessName column - string up to 512 characters
    /// </summary>
    public ExternalColumn ProcessName => new(this, Insights.Jobs.ProcessName.ColumnName);

    /// <summary>
    /// JobKey column - guid
    /// </summary>
    public ExternalColumn JobKey => new(this, Insights.Jobs.JobKey.ColumnName);

    /// <summary>
    /// StartTime column - datetime
    /// </summary>
    public ExternalColumn StartTime => new(this, Insights.Jobs.StartTime.ColumnName);
}

/// <summary>
/// Contains column definitions for the processes_with_recent_jobs CTE table in the external database.
/// </summary>
public record ProcessesWithRecentJobs() : ExternalTable("processes_with_recent_jobs")
{
    /// <summary>
    /// TenantKey column - guid
    /// </summary>
    public ExternalColumn TenantKey => new(this, AutomationCte.AllProcessesAndJobs.TenantKey.ColumnName);

    /// <summary>
    /// FolderId column - int64
    /// </summary>
    public ExternalColumn FolderId => new(this, AutomationCte.AllProcessesAndJobs.FolderId.ColumnName);

    /// <summary>
    /// ProcessName column - string up to 512 characters
    /// </summary>
    public ExternalColumn ProcessName => new(this, AutomationCte.AllProcessesAndJobs.ProcessName.ColumnName);

    /// <summary>
    /// JobKey column - guid
    /// </summary>
    public ExternalColumn JobKey => new(this, AutomationCte.AllProcessesAndJobs.JobKey.ColumnName);

    /// <summary>
    /// StartTime column - datetime
    /// </summary>
    public ExternalColumn StartTime => new(this, AutomationCte.AllProcessesAndJobs.StartTime.ColumnName);

    /// <summary>
    /// DisplayName column - string up to 512 characters
    /// </summary>
    public ExternalColumn DisplayName => new(this, AutomationCte.AllProcessesAndJobs.DisplayName.ColumnName);
}
