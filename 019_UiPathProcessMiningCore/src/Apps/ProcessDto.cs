/*
 * Describes a process as an immutable record holding its event log and case definitions.
 */
namespace UiPath.ProcessMining.Core.Apps
{
    /// <summary>
    /// Transitions, Tags and DueDates are null when callers omit them, and equality compares every
    /// positional value.
    /// </summary>
    public record ProcessDto(
            ProcessId Id,
            string Display,
            MinerType Miner,
            EventLogDefinitionDto EventLog,
            ProcessCasesDefinitionDto Cases,
            ProcessTransitionsDefinitionDto? Transitions = null,
            TagsDefinitionDto? Tags = null,
            DueDatesDefinitionDto? DueDates = null
        ) : IProcessDto;
}
