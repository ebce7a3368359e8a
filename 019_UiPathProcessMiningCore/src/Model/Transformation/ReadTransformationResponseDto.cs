/*
 * Returns a file's raw content bytes with a numeric ETag, unlike the string ETag in
 * FileEtagDetailsDto.
 */
namespace UiPath.ProcessMining.Core.Model.Transformation;

public record ReadTransformationResponseDto(
    byte[] Content,
    long ETag);
