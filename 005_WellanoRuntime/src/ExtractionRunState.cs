namespace Wellano.Runtime;

/// <summary>
/// Lifecycle states of an extraction run.
/// </summary>
public enum ExtractionRunState
{
    Done,
    Running,
    Shutdown,
    Cancelling,
    // Named by ExtractionHandle; never set.
    None
}
