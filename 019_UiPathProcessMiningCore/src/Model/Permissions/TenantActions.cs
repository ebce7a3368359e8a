/*
 * Tenant permission bits; CreateApplications | ManageAppAccess = 1 + 4 = 5, and None (0) has no
 * bit set.
 */
using Newtonsoft.Json;
using UiPath.ProcessMining.Core.Converters;

namespace UiPath.ProcessMining.Core.Model.Permissions;

[Flags]
[JsonConverter(typeof(FlagsEnumConverter<TenantActions>))]
public enum TenantActions
{
    None = 0,
    CreateApplications = 1 << 0,
    ManageRoles = 1 << 1,
    ManageAppAccess = 1 << 2
}
