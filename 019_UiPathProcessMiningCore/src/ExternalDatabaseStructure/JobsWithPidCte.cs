using System.Diagnostics.CodeAnalysis;

namespace UiPath.ProcessMining.Core.ExternalDatabaseStructure;


/// <summary>
/// Base definition of the jobs_with_pid cte
/// </summary>
[ExcludeFromCodeCoverage]
public record JobsWithPidCteBase() : ExternalTable("jobs_with_processid")
{
    /// <summary>
    /// Derived ProcessId column
    /// </summary>
    public DerivedColumn ProcessId => new(this, "ProcessId");

    /// <summary>
    /// DisplayName column - nullable string up to 512 characters
    /// </summary>
    public ExternalColumn DisplayName => new(this, Insights.Jobs.DisplayName.ColumnName);

    /// <summary>
    /// Folder column - nullable string up to 512 characters
    /// </summary>
    public ExternalColumn Folder => new(this, Insights.Jobs.Folder.ColumnName);

    /// <summary>
    /// FolderId column - nullable int64
    /// </summary>
    public ExternalColumn FolderId => new(this, Insights.Jobs.FolderId.ColumnName);

    /// <summary>
    /// EndTime column - nullable datetime
    /// </summary>
    public ExternalColumn EndTime => new(this, Insights.Jobs.EndTime.ColumnName);
}

/// <summary>
/// Jobs_with_pid cte with Insights tables.
/// </summary>
[ExcludeFromCodeCoverage]
public record JobsWithPidCteLogMonitor : JobsWithPidCteBase
{
    /// <summary>
    /// Derived JobHasMessage column - nullable boolean
    /// </summary>
    public DerivedColumn JobHasMessage => new(this, "JobHasMessage");

    /// <summary>
    /// Robotlog Message column - nullable string up to 512 characters
    /// </summary>
    public ExternalColumn Message => new(this, AutomationCte.TenantRobotLogs.Message.ColumnName);

    /// <summary>
    /// Robotlog Last modified column - nullable datetime
    /// </summary>
    public ExternalColumn LastModified => new(this, AutomationCte.TenantRobotLogs.LastModified.ColumnName);
}
