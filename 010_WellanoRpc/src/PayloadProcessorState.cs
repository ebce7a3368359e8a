namespace Wellano.Rpc;

/// <summary>
/// State of a PayloadProcessor. MessageCompleted comes first: a new processor accepts Feed.
/// </summary>
public enum PayloadProcessorState
{
    MessageCompleted,
    ReadyToParse,
    AsyncPending,
    AsyncPendingMessageCompleted,
    InputRequired,
    PayloadParsingFailed,
    /// <summary>The fed buffer is used up; the same state as InputRequired.</summary>
    WantMoreData = InputRequired
}
