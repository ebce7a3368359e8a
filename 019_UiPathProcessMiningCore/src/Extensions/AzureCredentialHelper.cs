using Azure.Core;
using Azure.Identity;

namespace UiPath.ProcessMining.Core.Extensions;

/// <summary>
/// Provides helpers for creating Azure credentials using workload identity.
/// </summary>
public static class AzureCredentialHelper
{
    /// <summary>
    /// Creates the appropriate credential for the current runtime context.
    /// Returns AzureCliCredential for local development, or WorkloadIdentityCredential for Kubernetes.
    /// </summary>
    public static TokenCredential CreateCredential()
    {
        // A federated token file is set when running under workload identity; without it, the
        // Azure CLI login is used instead.
        string? federatedTokenFile = Environment.GetEnvironmentVariable("AZURE_FEDERATED_TOKEN_FILE");
        
        return string.IsNullOrEmpty(federatedTokenFile)
            ? new AzureCliCredential()
            : new WorkloadIdentityCredential();
    }
}
