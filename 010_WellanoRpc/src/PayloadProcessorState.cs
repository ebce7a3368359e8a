namespace Wellano.Rpc;

/// <summary>
/// State of a PayloadProcessor. InputRequired comes first: a new processor waits for Feed.
/// </summary>
public enum PayloadProcessorState
{
    InputRequired,
    MessageCompleted,
    ReadyToParse,
    AsyncPending,
    AsyncPendingMessageCompleted,
    PayloadParsingFailed,
    /// <summary>The fed buffer is used up; the same state as InputRequired.</summary>
    WantMoreData = InputRequired
}
