/*
 * Declares polymorphic automation input DTOs and trigger conditions that pair a field with
 * prioritized values.
 */
using JsonSubTypes;
using Newtonsoft.Json;
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Apps;

/// <summary>
/// On deserialization, the "Type" property's value selects one of the three registered concrete
/// records.
/// </summary>
[JsonConverter(typeof(JsonSubtypes), "Type")]
[JsonSubtypes.KnownSubType(typeof(AutomationInputFieldDto), AutomationInputType.Field)]
[JsonSubtypes.KnownSubType(typeof(AutomationInputCustomDto), AutomationInputType.Custom)]
[JsonSubtypes.KnownSubType(typeof(AutomationInputTextDto), AutomationInputType.Text)]
public abstract record AutomationInputDto(AutomationInputType Type)
{
}

public record ValuePriority(string Value, Priority Priority);

public record TriggerConditions(FieldId Field, ValuePriority[] Conditions);
