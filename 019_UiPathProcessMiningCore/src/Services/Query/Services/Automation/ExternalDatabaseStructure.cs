/*
 * Models three external database tables as records, each passing its table name to the
 * ExternalTable base and exposing its columns as properties. Each column property builds a
 * DerivedColumn from the table instance and a fixed column name, so queries can name columns
 * through typed members rather than raw strings.
 */
using UiPath.ProcessMining.Core.ExternalDatabaseStructure;

namespace UiPath.ProcessMining.Core.Services.Query.Services.Automation;

public record EndEvents : ExternalTable
{
    /// <summary>
    /// Record equality compares EqualityContract, so an EndEvents equals only another EndEvents,
    /// never a different table record with matching members.
    /// </summary>
    protected override Type EqualityContract => typeof(EndEvents);

    public EndEvents() : base("End_events")
    {
    }

    /// <summary>
    /// Each read constructs a new DerivedColumn instead of returning a stored one.
    /// </summary>
    public DerivedColumn OperationId
        => new(this, "Operation_ID");

    public DerivedColumn EventEnd
        => new(this, "Event_end");

    public DerivedColumn QueueItemId
        => new(this, "Queue_item_ID");

    public DerivedColumn TaskId
        => new(this, "Task_ID");
}

public record ObjectInteractions : ExternalTable
{
    protected override Type EqualityContract => typeof(ObjectInteractions);

    public ObjectInteractions() : base("Object_interactions")
    {
    }

    public DerivedColumn OperationId
        => new(this, "Operation_ID");

    public DerivedColumn ObjectId
        => new(this, "Object_ID");

    public DerivedColumn ObjectType
        => new(this, "Object_type");

    public DerivedColumn ObjectInteraction
        => new(this, "Object_interaction");

    public DerivedColumn ObjectProperties
        => new(this, "Object_properties");
}

public record JobsDeduplicated : ExternalTable
{
    protected override Type EqualityContract => typeof(JobsDeduplicated);

    public JobsDeduplicated() : base("Jobs_deduplicated")
    {
    }

    public DerivedColumn JobId
        => new(this, "Job_ID");

    public DerivedColumn AutomationName
        => new(this, "Automation_name");

    public DerivedColumn JobSource
        => new(this, "Job_source");

    public DerivedColumn ProcessType
        => new(this, "Process_type");

    public DerivedColumn JobInfo
        => new(this, "Job_info");
}
