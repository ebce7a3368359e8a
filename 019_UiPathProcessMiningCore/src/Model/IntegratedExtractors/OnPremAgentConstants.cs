namespace UiPath.ProcessMining.Core.Model.IntegratedExtractors;

public static class OnPremAgentConstants
{
    /// <summary>
    /// Lowest agent version whose connections are accepted; the agent reports 0.0.1.
    /// </summary>
    public const string MinimumSupportedVersion = "0.0.1";
}
