/*
 * Immutable record that pairs a Key string with a Path string.
 */
namespace UiPath.ProcessMining.Core.Model.DataPipeline;

public record SecretKeyPath(string Key, string Path);
