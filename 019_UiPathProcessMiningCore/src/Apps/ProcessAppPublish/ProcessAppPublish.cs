/*
 * Records for publish traffic: a history query whose version and limit are both optional, a
 * response listing history entries, and a post carrying a model version.
 */
namespace UiPath.ProcessMining.Core.Apps.ProcessAppPublish;

public record ProcessAppPublishGetRequestDto(int? SinceVersion, int? Limit);

public record ProcessAppPublishGetResponseHistoryDto(
    int Version,
    int PublishVersion,
    UiPath.ProcessMining.Core.Entities.PrincipalId? UserId,
    DateTime Timestamp,
    bool Active);

public record ProcessAppPublishGetResponseDto(
    IEnumerable<ProcessAppPublishGetResponseHistoryDto> History,
    bool CouldHaveMore);

public record ProcessAppPublishPostRequestDto(int ModelVersion);
