/*
 * Pairs a name with a string value in an immutable record with value equality.
 */
namespace UiPath.ProcessMining.Core.Model.DataPipeline;

public record EnvironmentEntry(string Name, string Value);
