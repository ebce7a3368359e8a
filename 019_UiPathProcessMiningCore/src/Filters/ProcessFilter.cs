/*
 * Base for filters tied to one process definition. It stores the process, passes invert to Filter
 * and reports IncludesNull as false.
 */
using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Filters;

public abstract class ProcessFilter : Filter
{
    protected ProcessFilter(IProcessDefinition process, bool invert)
        : base(invert)
    {
        Process = process;
    }

    public override bool IncludesNull => false;
    public IProcessDefinition Process { get; }
}
