namespace ProcessMiningTechnology.Exceptions;

/// <summary>
/// Message keys of the mining engine's errors that are the user's to fix.
/// </summary>
public enum UserError
{
    BpmnLoadingError,
}
