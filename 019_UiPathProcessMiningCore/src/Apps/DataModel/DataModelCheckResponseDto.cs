using UiPath.ProcessMining.ErrorReporting;

namespace UiPath.ProcessMining.Core.Apps.DataModel;

/// <summary>
/// Messages found when validating a data model.
/// </summary>
public record DataModelCheckResponseDto(HashSet<TranslatableMessageDto> Messages)
{
    public bool HasError => Messages.Any(m => m.Category.IsError());
}
