/*
 * A record count plus string-keyed entries, each holding a type and dynamic rows.
 */
namespace UiPath.ProcessMining.Core.Dto;

public record TransformationDataDto(
    string Type,
    List<dynamic> Data
);

public record TransformationDataResponseDto(
    long RecordCount,
    IDictionary<string, TransformationDataDto> Data
);
