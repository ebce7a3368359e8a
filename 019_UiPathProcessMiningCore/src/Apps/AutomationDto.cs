/*
 * Holds one automation for Newtonsoft.Json: its Id, target queue, input values keyed by FieldId,
 * and trigger settings. Properties marked Always make deserialization throw when missing or null.
 */
using Newtonsoft.Json;

namespace UiPath.ProcessMining.Core.Apps;

public record AutomationDto
{
    [JsonProperty(Required = Required.Always)] public Guid Id { get; set; }
    [JsonProperty(Required = Required.Always)] public string QueueDefinitionId { get; set; } = string.Empty;
    [JsonProperty(Required = Required.Always)] public string QueueName { get; set; } = string.Empty;

    /// <summary>
    /// Optional in JSON; when absent it keeps the int default of 0.
    /// </summary>
    [JsonProperty(Required = Required.Default)]
    public int QueueItemsLimit { get; set; }

    [JsonProperty(Required = Required.Always)]
    public Dictionary<FieldId, AutomationInputDto> InputData { get; set; } = [];

    [JsonProperty(Required = Required.Default)]
    public AutomationTriggerType Trigger { get; set; }

    [JsonProperty(Required = Required.Default)]
    public TriggerConditions[] TriggerConditions { get; set; } = [];
}
