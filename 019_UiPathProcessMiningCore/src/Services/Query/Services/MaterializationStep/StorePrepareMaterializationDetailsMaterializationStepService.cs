/*
 * Reuses the Materialize store step, changing only Mode, so the Prepare phase writes the same
 * single-row details table tagged as Prepare, and any later write replaces it.
 */
using UiPath.ProcessMining.Core.Common;
using UiPath.ProcessMining.Core.Services.MessageReporting;
using UiPath.ProcessMining.Core.Services.Query.Execution;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

public class StorePrepareMaterializationDetailsMaterializationStepService : StoreMaterializationDetailsMaterializationStepService
{
    public StorePrepareMaterializationDetailsMaterializationStepService(IQueryExecutor queryExecutor, IMessageReportingService messages)
        : base(queryExecutor, messages)
    {
    }

    public override MaterializeMode Mode => MaterializeMode.Prepare;
}
