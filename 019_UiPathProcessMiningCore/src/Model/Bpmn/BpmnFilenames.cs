/*
 * Fixed names and extensions for a BPMN model file and a process-tree file; BpmnModelFile joins
 * the model's two parts at compile time into "model.bpmn".
 */
namespace UiPath.ProcessMining.Core.Model.Bpmn;

public static class BpmnFilenames
{
    public const string BpmnModelFileName = "model";
    public const string BpmnModelExtension = ".bpmn";
    public const string ProcessTreeFileName = "process-tree";
    public const string ProcessTreeExtension = ".json";
    public const string BpmnModelFile = BpmnModelFileName + BpmnModelExtension;
}
