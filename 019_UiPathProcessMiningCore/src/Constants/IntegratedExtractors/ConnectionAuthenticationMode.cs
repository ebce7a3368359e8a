namespace UiPath.ProcessMining.Core.Constants.IntegratedExtractors;

/// <summary>
/// How a source connection signs in to its system.
/// </summary>
public enum ConnectionAuthenticationMode
{
    Basic,
    OAuth,
    Custom,
}
