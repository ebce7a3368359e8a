/*
 * Holds a sequence of process descriptions as one record, with no other members.
 */
namespace UiPath.ProcessMining.Core.Model.Queries;

using Apps;

public record InternalFieldsDto(
    IEnumerable<ProcessInfoDto> Processes
);
