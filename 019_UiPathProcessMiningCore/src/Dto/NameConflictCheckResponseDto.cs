/*
 * Reports, as a single flag, whether a name conflict was found.
 */
namespace UiPath.ProcessMining.Core.Dto;

public class NameConflictCheckResponseDto
{
    public bool NameConflict { get; init; }
}
