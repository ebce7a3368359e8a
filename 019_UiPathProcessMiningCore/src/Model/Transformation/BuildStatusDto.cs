namespace UiPath.ProcessMining.Core.Model.Transformation;

/// <summary>
/// Status of an app's last transformation build.
/// </summary>
public record BuildStatusDto(BuildStatus Status);
