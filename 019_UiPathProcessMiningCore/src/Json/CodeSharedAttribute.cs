namespace UiPath.ProcessMining.Core.Json;

/// <summary>
/// Marks hand-written code that other code bases share (the JSON converters of an id); it has no
/// effect at run time.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
public sealed class CodeSharedAttribute : Attribute
{
}
