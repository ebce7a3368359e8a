/*
 * Gathers one process's identity, display text and miner type with the query field sets for its
 * cases, events, transitions, due dates and inefficiencies.
 */
using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Model.Queries;

/// <summary>
/// As a positional record, two instances are equal only when every component compares equal.
/// </summary>
public record ProcessInfoDto(ProcessId ProcessId, string Display, MinerType Miner, CasesDto Cases, EventsDto Events, TagsDto Tags,
    TransitionsDto Transitions, DueDatesDto DueDates, VariationDeviationsDto VariationDeviations, EventLogModelOnlyDto EventsModelOnly, TransitionsModelOnlyDto TransitionsModelOnly,
    HighLevelEventsDto HighLevelEvents, HighLevelEventCasesDto HighLevelEventCases, InefficienciesDto Inefficiencies);
