namespace UiPath.ProcessMining.Core.Model.Config;

/// <summary>
/// Kubernetes namespace and service account the pipeline's pods run under.
/// </summary>
public class WorkloadIdentityOptions
{
    public string Namespace { get; set; } = string.Empty;

    public string ServiceAccountName { get; set; } = string.Empty;
}
