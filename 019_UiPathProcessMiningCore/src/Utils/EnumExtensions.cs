using System.Reflection;
using System.Runtime.Serialization;

namespace UiPath.ProcessMining.Core.Utils;

public static class EnumExtensions
{
    /// <summary>
    /// The EnumMember value of the member, or its name when it has none.
    /// </summary>
    public static string GetEnumMemberValue<T>(this T value) where T : Enum
    {
        var name = value.ToString();
        return value.GetType().GetField(name)?.GetCustomAttribute<EnumMemberAttribute>()?.Value ?? name;
    }
}
