/*
 * Gives every FieldId and nullable FieldId property a default value of FieldId.Empty, so the
 * serializer's default-value handling treats an empty id as the unset value.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UiPath.ProcessMining.Core.Apps;

public class FieldIdsAreDefaultEmptyContractResolver : DefaultContractResolver
{
    protected override JsonProperty CreateProperty(System.Reflection.MemberInfo member, MemberSerialization memberSerialization)
    {
        var property = base.CreateProperty(member, memberSerialization);
        if (property.PropertyType == typeof(FieldId?) || property.PropertyType == typeof(FieldId))
            property.DefaultValue = FieldId.Empty;
        return property;
    }
}
