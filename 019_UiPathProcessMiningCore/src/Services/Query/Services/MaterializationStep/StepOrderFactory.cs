/*
 * Keeps the database type given at construction and pairs it with each requested mode to build a
 * new StepOrderService.
 */
using UiPath.ProcessMining.Core.Common;
using UiPath.ProcessMining.Database.Abstract;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

public class StepOrderFactory : IStepOrderFactory
{
    private readonly DatabaseType _dbType;

    public StepOrderFactory(DatabaseType dbType)
    {
        _dbType = dbType;
    }

    public IStepOrderService GetStepOrderService(MaterializeMode mode)
        => new StepOrderService(mode, _dbType);
}
