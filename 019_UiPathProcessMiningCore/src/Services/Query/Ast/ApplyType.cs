namespace UiPath.ProcessMining.Core.Services.Query.Ast;

/// <summary>
/// Has only one member, Cross.
/// </summary>
public enum ApplyType
{
    Cross
}
