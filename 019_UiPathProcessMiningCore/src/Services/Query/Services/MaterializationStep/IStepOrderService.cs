/*
 * Sequence of step service types, each tagged with a materialize mode.
 */
using UiPath.ProcessMining.Core.Common;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

public interface IStepOrderService
{
    IEnumerable<(MaterializeMode mode, Type serviceType)> Steps { get; }
}
