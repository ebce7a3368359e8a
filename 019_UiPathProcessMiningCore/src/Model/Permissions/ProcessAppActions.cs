/*
 * Permission bits on an app that combine with |; for example View | Edit = 1 | 2 = 3. None is 0,
 * and the type serializes through FlagsEnumConverter.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UiPath.ProcessMining.Core.Converters;

namespace UiPath.ProcessMining.Core.Model.Permissions;

[Flags]
[JsonConverter(typeof(FlagsEnumConverter<ProcessAppActions>))]
public enum ProcessAppActions
{
    None = 0,
    View = 1 << 0,
    Edit = 1 << 1,
    Delete = 1 << 2,
    ManageAccess = 1 << 3,
    EditData = 1 << 4
}
