/*
 * Task kinds that System.Text.Json serializes through the attached JsonStringEnumMemberConverter.
 * The EnumMember strings are the snake_case names, such as run_dbt_task for RunDbt. Renaming a
 * member leaves its string unchanged, but editing a string changes the JSON form.
 */
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using UiPath.ProcessMining.Contracts.Utils;

namespace UiPath.ProcessMining.Core.Model.DataPipeline;

[JsonConverter(typeof(JsonStringEnumMemberConverter<DdagTaskType>))]
public enum DdagTaskType
{
    [EnumMember(Value = "pre_validation_task")]
    PreValidation,

    [EnumMember(Value = "generic_load_task")]
    Load,

    [EnumMember(Value = "run_dbt_task")]
    RunDbt,

    [EnumMember(Value = "run_pod_task")]
    RunPod,

    [EnumMember(Value = "data_set_clone_task")]
    DatasetClone,

    [EnumMember(Value = "start_and_wait_extraction_task")]
    StartAndWaitExtraction,

    [EnumMember(Value = "start_scheduled_task")]
    StartScheduledTask,

    [EnumMember(Value = "pipeline_run_record_task")]
    PipelineRunRecord,
}
