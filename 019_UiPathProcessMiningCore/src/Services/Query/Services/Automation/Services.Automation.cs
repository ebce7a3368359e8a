namespace UiPath.ProcessMining.Core.Services.Query.Services.Automation;

using UiPath.ProcessMining.Core.ExternalDatabaseStructure;

#nullable enable

/// <summary>
/// Represents the Job_events_deduplicated table.
/// </summary>
public record JobEventsDeduplicated : ExternalTable
{
    /// <summary>
    /// The literal passed to the base is the table name these columns attach to. Each column
    /// property builds a new DerivedColumn tied to this instance every time it is read, so nothing
    /// is cached between reads.
    /// </summary>
    public JobEventsDeduplicated() : base(@"Job_events_deduplicated")
    {
    }

    /// <summary>
    /// Represents the Job_ID column.
    /// </summary>
    public DerivedColumn JobId => new DerivedColumn(this, @"Job_ID");
    /// <summary>
    /// Represents the Host_machine_name column.
    /// </summary>
    public DerivedColumn HostMachineName => new DerivedColumn(this, @"Host_machine_name");
    /// <summary>
    /// Represents the Robot_name column.
    /// </summary>
    public DerivedColumn RobotName => new DerivedColumn(this, @"Robot_name");
    /// <summary>
    /// Represents the Robot_type column.
    /// </summary>
    public DerivedColumn RobotType => new DerivedColumn(this, @"Robot_type");
    /// <summary>
    /// Represents the Process_version column.
    /// </summary>
    public DerivedColumn ProcessVersion => new DerivedColumn(this, @"Process_version");
    /// <summary>
    /// Represents the Timestamp column.
    /// </summary>
    public DerivedColumn Timestamp => new DerivedColumn(this, @"Timestamp");
}

/// <summary>
/// Represents the Job_events_with_order table.
/// </summary>
public record JobEventsWithOrder : ExternalTable
{
    /// <summary>
    /// This table exposes Event_order where JobEventsDeduplicated exposes Timestamp. The other five
    /// column names are spelled the same in all three records, so any rename has to be made in each
    /// of them.
    /// </summary>
    public JobEventsWithOrder() : base(@"Job_events_with_order")
    {
    }

    /// <summary>
    /// Represents the Job_ID column.
    /// </summary>
    public DerivedColumn JobId => new DerivedColumn(this, @"Job_ID");
    /// <summary>
    /// Represents the Host_machine_name column.
    /// </summary>
    public DerivedColumn HostMachineName => new DerivedColumn(this, @"Host_machine_name");
    /// <summary>
    /// Represents the Robot_name column.
    /// </summary>
    public DerivedColumn RobotName => new DerivedColumn(this, @"Robot_name");
    /// <summary>
    /// Represents the Robot_type column.
    /// </summary>
    public DerivedColumn RobotType => new DerivedColumn(this, @"Robot_type");
    /// <summary>
    /// Represents the Process_version column.
    /// </summary>
    public DerivedColumn ProcessVersion => new DerivedColumn(this, @"Process_version");
    /// <summary>
    /// Represents the Event_order column.
    /// </summary>
    public DerivedColumn EventOrder => new DerivedColumn(this, @"Event_order");
}

/// <summary>
/// Represents the Jobs_from_events table.
/// </summary>
public record JobsFromEvents : ExternalTable
{
    /// <summary>
    /// Only the five shared columns exist here, with no Timestamp or Event_order. Queries that need
    /// event ordering or timing must use one of the event tables instead.
    /// </summary>
    public JobsFromEvents() : base(@"Jobs_from_events")
    {
    }

    /// <summary>
    /// Represents the Job_ID column.
    /// </summary>
    public DerivedColumn JobId => new DerivedColumn(this, @"Job_ID");
    /// <summary>
    /// Represents the Host_machine_name column.
    /// </summary>
    public DerivedColumn HostMachineName => new DerivedColumn(this, @"Host_machine_name");
    /// <summary>
    /// Represents the Robot_name column.
    /// </summary>
    public DerivedColumn RobotName => new DerivedColumn(this, @"Robot_name");
    /// <summary>
    /// Represents the Robot_type column.
    /// </summary>
    public DerivedColumn RobotType => new DerivedColumn(this, @"Robot_type");
    /// <summary>
    /// Represents the Process_version column.
    /// </summary>
    public DerivedColumn ProcessVersion => new DerivedColumn(this, @"Process_version");
}
