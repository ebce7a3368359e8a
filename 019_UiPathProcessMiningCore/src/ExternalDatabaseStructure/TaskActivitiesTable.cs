/*
 * Describes three external database tables, TASKACTIVITIES, TASKSLACONFIGS and QUEUEITEMEVENTS, as
 * records that pass the table name to their base and whose properties each pair the record
 * instance with an upper-case column name.
 */
using System.Diagnostics.CodeAnalysis;

namespace UiPath.ProcessMining.Core.ExternalDatabaseStructure;

[ExcludeFromCodeCoverage]
public record TaskActivitiesTable() : ExternalTable("TASKACTIVITIES")
{
    /// <summary>
    /// Each read builds a new column object instead of caching one.
    /// </summary>
    public ExternalColumn Key => new(this, "KEY");
    public ExternalColumn TaskKey => new(this, "TASKKEY");
    public ExternalColumn ActivityType => new(this, "ACTIVITYTYPE");
    public ExternalColumn TargetUserId => new(this, "TARGETUSERID");
}

[ExcludeFromCodeCoverage]
public record TaskSlaConfigsTable() : ExternalTable("TASKSLACONFIGS")
{
    /// <summary>
    /// The KEY and TASKKEY names repeat those of the task activities table, but each column is
    /// bound to its own table instance.
    /// </summary>
    public ExternalColumn Key => new(this, "KEY");
    public ExternalColumn TaskKey => new(this, "TASKKEY");
    public ExternalColumn StartCriteria => new(this, "STARTCRITERIA");
    public ExternalColumn EndCriteria => new(this, "ENDCRITERIA");
    public ExternalColumn Timer => new(this, "TIMER");
    public ExternalColumn ActionData => new(this, "ACTIONDATA");
    public ExternalColumn Status => new(this, "STATUS");
}

[ExcludeFromCodeCoverage]
public record QueueItemEventsTable() : ExternalTable("QUEUEITEMEVENTS")
{
    /// <summary>
    /// Only the queue item id column is exposed for this table.
    /// </summary>
    public ExternalColumn QueueItemId => new(this, "QUEUEITEMID");
}
