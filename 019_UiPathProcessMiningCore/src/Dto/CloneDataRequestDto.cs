/*
 * Request to clone data under a new name, with an optional description.
 */
namespace UiPath.ProcessMining.Core.Dto;

public record CloneDataRequestDto(
    string Name,
    string? Description
    );
