/*
 * Immutable record with one flag for change since last run.
 */
namespace UiPath.ProcessMining.Core.Apps;

public record EltTransformStateDto(
    bool HasChangedSinceLastRun
);
