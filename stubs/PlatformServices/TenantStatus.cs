// Stand-in for the platform services library's tenant status: the states the Process Mining core
// sets and stores (as int in Tenants.Status).
namespace UiPath.PlatformServices;

public enum TenantStatus
{
    Active,
    Provisioned
}
