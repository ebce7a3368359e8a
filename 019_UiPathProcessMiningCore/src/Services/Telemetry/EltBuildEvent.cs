namespace UiPath.ProcessMining.Core.Services.Telemetry
{
    /// <summary>
    /// The numeric values are explicit, so they stay fixed if members are reordered; keep them
    /// unchanged when adding events, because the numbers may be recorded in telemetry.
    /// </summary>
    public enum EltBuildEvent
    {
        // Telemetry Event - Start
        BuildRequestReceived = 0,       // BuildRequestStartsProcessingRequest in flowchart

        // Telemetry Event - Stop
        BuildRequestPublished = 1,      // BuildRequestPublishedServiceActivity in flowchart

        // Telemetry Event - Start
        ExecutorBuildRequestReceived = 2, // ExecutorStartsProcessingRequest in flowchart

        // Telemetry Event - Start
        ExecutorDbtStarted = 3,         // ExecutorPresentationTransformationStart in flowchart

        // Telemetry Event - Stop
        ExecutorDbtFinished = 4,        // ExecutorPresentationTransformationDone in flowchart

        // Telemetry Event - Stop
        ExecutorFinalStatusPublished = 5,      // ExecutorOrchToEltBuildResultReportActivity in flowchart

        // Telemetry Event - Stop
        BuildRequestFinalStatusReceived = 6,    // BuildRequestFinalStatusReceivedServiceActivity in flowchart

        // Telemetry Event - Stop
        BuildRequestFinalErrorStatus = 7,      // BuildRequestFinaErrorStatus in flowchart

        // Telemetry Event - Start
        BuildStatusUpdateDiscarded = 8,     // BuildStatusUpdateDiscarded in flowchart

        // Telemetry Event - Start
        ErrorHandlingRunResults = 9, // ErrorHandlingRunResults in flowchart
    }
}
