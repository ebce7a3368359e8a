// Stand-in for the platform services library's URI service: where a tenant's services live.
namespace UiPath.PlatformServices.Services;

public interface IPlatformUriService
{
    Uri GetOrchestratorUri(string organization, string tenant);
}

/// <summary>
/// Builds each tenant's Orchestrator address below one platform base address.
/// </summary>
public class PlatformUriService(Uri baseUri) : IPlatformUriService
{
    public Uri GetOrchestratorUri(string organization, string tenant) =>
        new(baseUri, $"{Uri.EscapeDataString(organization)}/{Uri.EscapeDataString(tenant)}/orchestrator_/");
}
