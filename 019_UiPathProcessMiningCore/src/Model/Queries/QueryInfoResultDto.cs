/*
 * Bundles table info, the internal process fields and a map of named on/off features into one
 * result.
 */
namespace UiPath.ProcessMining.Core.Model.Queries;

public record QueryInfoResultDto(
    IEnumerable<TableInfoDto> Data,
    InternalFieldsDto InternalFields,
    Dictionary<string, bool> Features
);
