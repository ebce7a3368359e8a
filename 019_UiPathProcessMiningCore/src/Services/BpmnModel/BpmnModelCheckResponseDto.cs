using UiPath.ProcessMining.ErrorReporting;

namespace UiPath.ProcessMining.Core.Services.BpmnModel;

/// <summary>
/// The outcome of checking a BPMN diagram: the messages raised, and whether one of them is an error.
/// </summary>
public record BpmnModelCheckResponseDto(IEnumerable<TranslatableMessageDto> Messages)
{
    public bool HasError => Messages.Any(m => m.Category.IsError());
}
