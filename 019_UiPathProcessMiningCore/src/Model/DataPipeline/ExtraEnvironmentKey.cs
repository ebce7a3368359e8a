/*
 * Keys for extra environment entries. Each EnumMember value comes from nameof, so the string the
 * attached System.Text.Json converter receives matches the member name, and a rename changes it.
 */
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using UiPath.ProcessMining.Contracts.Utils;

namespace UiPath.ProcessMining.Core.Model.DataPipeline;

[JsonConverter(typeof(JsonStringEnumMemberConverter<ExtraEnvironmentKey>))]
public enum ExtraEnvironmentKey
{
    [EnumMember(Value = nameof(DataSinkSchema))]
    DataSinkSchema,

    [EnumMember(Value = nameof(DataWarehouseCredentials))]
    DataWarehouseCredentials,

    [EnumMember(Value = nameof(WorkflowLogsUrl))]
    WorkflowLogsUrl,

    [EnumMember(Value = nameof(InputSchema))]
    InputSchema,
}
