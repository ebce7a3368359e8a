namespace UiPath.ProcessMining.Core.Json;

/// <summary>Marks a converter whose code is kept the same in the other programs that read these ids.</summary>
[AttributeUsage(AttributeTargets.Class)]
public sealed class CodeSharedAttribute : Attribute;
