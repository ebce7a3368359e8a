/*
 * Immutable record pairing an ExtraEnvironmentKey name with a string value.
 */
namespace UiPath.ProcessMining.Core.Model.DataPipeline;

public record ExtraEnvironmentEntry(ExtraEnvironmentKey Name, string Value);
