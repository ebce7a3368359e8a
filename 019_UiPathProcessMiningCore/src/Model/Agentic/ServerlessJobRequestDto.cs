namespace UiPath.ProcessMining.Core.Model.Agentic;

/// <summary>
/// The body of a serverless job start, sent as JSON to the Orchestrator.
/// </summary>
public record ServerlessJobRequestDto;
