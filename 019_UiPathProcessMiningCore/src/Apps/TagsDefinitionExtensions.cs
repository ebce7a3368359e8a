/*
 * Converts tag definitions between their DTO form and resolved column fields: FromDto resolves
 * Name as required and Type as optional, and ToDto keeps only the column ids.
 */
using UiPath.ProcessMining.Core.Model.Queries;

namespace UiPath.ProcessMining.Core.Apps;

public static class TagsDefinitionExtensions
{
    public static TagsDefinition? FromDto(this TagsDefinitionDto? dto, IAppObjectResolver resolver)
    {
        if (dto is null) return null;

        return new TagsDefinition(resolver.GetColumnField(dto.Name), resolver.GetOptionalColumnField(dto.Type));
    }

    public static TagsDefinitionDto ToDto(this TagsDefinition definition) => new(definition.Name.Id, definition.Type?.Id);
}
