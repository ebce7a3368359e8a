/*
 * Groups a stage's app, identifier, type and project location into one immutable value.
 */
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model.Bpmn;

namespace UiPath.ProcessMining.Common.Dto;

/// <summary>
/// Positional record compares by value; ProcessTreeId may be null.
/// </summary>
public record StageInfoDto(
    AppId AppId,
    StageId StageId,
    StageType StageType,
    string ProjectLocation,
    ProcessTreeId? ProcessTreeId);
