/*
 * Base for process filters on a single Edge, held read-only beside the invert flag.
 */
using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Filters;

public abstract class EdgeFilter : ProcessFilter
{
    protected EdgeFilter(IProcessDefinition process, Edge edge, bool invert)
        : base(process, invert) => Edge = edge;

    public Edge Edge { get; }
}
