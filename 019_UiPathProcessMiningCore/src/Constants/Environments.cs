namespace UiPath.ProcessMining.Core.Constants;

/// <summary>
/// Host environment names the core compares against.
/// </summary>
public static class Environments
{
    /// <summary>
    /// Prefix of every development environment name ("Dev", "Development", ...).
    /// </summary>
    public const string Dev = "Dev";
}
