using UiPath.ProcessMining.ErrorReporting;

namespace ProcessMiningTechnology.Bpmn.BpmnImporter;

/// <summary>
/// The mining engine's BPMN importer: reads a BPMN diagram and gives its process tree as JSON (null
/// when it cannot be built) with the messages the import raised. The engine supplies the
/// implementation.
/// </summary>
public interface IBpmnImporter
{
    (string? ProcessTreeJson, IEnumerable<TranslatableMessageDto> Messages) GetProcessTreeDtoFromBpmn(TextReader reader);
}
