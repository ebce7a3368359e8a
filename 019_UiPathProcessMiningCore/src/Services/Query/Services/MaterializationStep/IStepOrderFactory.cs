/*
 * Picks the step order service for a materialize mode.
 */
using UiPath.ProcessMining.Core.Common;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

public interface IStepOrderFactory
{
    IStepOrderService GetStepOrderService(MaterializeMode mode);
}
