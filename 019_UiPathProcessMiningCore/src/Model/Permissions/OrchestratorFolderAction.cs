/*
 * Folder-level process permissions. Each carries a dotted, upper-case EnumMember string such as
 * ORCHESTRATOR.PROCESSES.VIEW and uses System.Text.Json's string enum converter.
 */
using System.Runtime.Serialization;
using System.Text.Json.Serialization;

namespace UiPath.ProcessMining.Core.Model.Permissions;

[JsonConverter(typeof(JsonStringEnumConverter))]
public enum OrchestratorFolderAction
{
    [EnumMember(Value = "ORCHESTRATOR.PROCESSES.VIEW")]
    ProcessesView,

    [EnumMember(Value = "ORCHESTRATOR.PROCESSES.EDIT")]
    ProcessesEdit
}
