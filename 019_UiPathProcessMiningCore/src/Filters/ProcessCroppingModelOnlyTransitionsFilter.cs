/*
 * Applies the inherited transition cropping condition to the model-only transitions table and its
 * indexes.
 */
using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Filters;

public class ProcessCroppingModelOnlyTransitionsFilter(Edge edge, IProcessDefinition process, bool invert)
    : ProcessCroppingTransitionsFilter(edge, process, invert)
{
    public override Table Table => Process.TransitionsModelOnly.Table ??
                                   throw new InvalidOperationException(
                                       "TransitionsModelOnly cannot be null when ProcessCroppingModelOnlyEventFilter is applied");

    /// <summary>
    /// If TransitionsModelOnly is null, the base method's null checks turn this into an
    /// InvalidOperationException when the condition is built.
    /// </summary>
    protected override IDefinitionWithTransitionIndexes DefinitionWithTransitionIndexes =>
        Process.TransitionsModelOnly!;
}
