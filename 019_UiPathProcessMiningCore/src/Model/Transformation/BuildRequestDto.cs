namespace UiPath.ProcessMining.Core.Model.Transformation;

/// <summary>
/// Body of a build request: what the build runs.
/// </summary>
public record BuildRequestDto(BuildRequestType Type);
