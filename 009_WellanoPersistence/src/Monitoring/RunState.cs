namespace Wellano.Persistence.Monitoring;

/// <summary>
/// Run states.
/// </summary>
public enum RunState
{
    /// <summary>
    /// Unknown.
    /// </summary>
    Unknown = 0,

    /// <summary>
    /// Created, but not started yet.
    /// </summary>
    Created = 1,

    /// <summary>
    /// Currently running.
    /// </summary>
    Running = 2,

    /// <summary>
    /// Finished with no errors.
    /// </summary>
    FinishedNoErrors = 3,

    /// <summary>
    /// Finished with errors.
    /// </summary>
    FinishedErrors = 4,

    /// <summary>
    /// Not available.
    /// </summary>
    NotAvailable = 5,
    
    /// <summary>
    /// Cancelled.
    /// </summary>
    Cancelled = 6
}
