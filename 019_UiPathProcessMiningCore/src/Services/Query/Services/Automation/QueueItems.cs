/*
 * Maps the external table "Queue_items" to a record. Its expression-bodied getters each build a
 * new DerivedColumn from this instance and a literal column name, so callers name queue item
 * columns by property.
 */
using UiPath.ProcessMining.Core.ExternalDatabaseStructure;

namespace UiPath.ProcessMining.Core.Services.Query.Services.Automation;

public record QueueItems : ExternalTable
{
    /// <summary>
    /// The name passed to the base constructor is the only state set here, and nothing in this
    /// record checks it or any column name against a schema.
    /// </summary>
    public QueueItems()
    : base("Queue_items")
    {
    }

    /// <summary>
    /// Only the string literal reaches DerivedColumn, so renaming a property leaves the column name
    /// unchanged.
    /// </summary>
    public DerivedColumn QueueItemId => new(this, "Queue_item_ID");

    public DerivedColumn Reference => new(this, "Reference");

    public DerivedColumn Priority => new(this, "Priority");

    public DerivedColumn QueueName => new(this, "Queue_name");

    public DerivedColumn DeferDate => new(this, "Defer_date");

    public DerivedColumn DueDate => new(this, "Due_date");

    public DerivedColumn CreationTimestamp => new(this, "Creation_timestamp");

    public DerivedColumn CreatorJobId => new(this, "Creator_job_ID");

    public DerivedColumn ExecutorJobId => new(this, "Executor_job_ID");

    /// <summary>
    /// Each access returns a fresh DerivedColumn, so repeated reads of one property yield distinct
    /// but identically built objects.
    /// </summary>
    public DerivedColumn StartProcessing => new(this, "Start_processing");

    public DerivedColumn EndProcessing => new(this, "End_processing");

    public DerivedColumn Progress => new(this, "Progress");

    public DerivedColumn ProcessingStatus => new(this, "Processing_status");

    public DerivedColumn ProcessingExceptionType => new(this, "Processing_exception_type");

    public DerivedColumn ProcessingExceptionReason => new(this, "Processing_exception_reason");

    public DerivedColumn RetryNumber => new(this, "Retry_number");

    public DerivedColumn ReviewStatus => new(this, "Review_status");

    public DerivedColumn Reviewer => new(this, "Reviewer");

    public DerivedColumn RobotType => new(this, "Robot_type");

    public DerivedColumn RobotName => new(this, "Robot_name");

    public DerivedColumn IsOpen => new(this, "Is_open");

    public DerivedColumn ProcessingTime => new(this, "Processing_time");
}
