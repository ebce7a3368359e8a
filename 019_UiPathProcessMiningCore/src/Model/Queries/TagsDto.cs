/*
 * Pairs two optional field references, one for tag name and one for tag type.
 */
using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Model.Queries;

public record TagsDto(
    FieldId? TagName,
    FieldId? TagType
);
