/*
 * One materialization step: it runs against the given context and returns materialization details.
 */
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

public interface IMaterializationStepService
{
    Task<MaterializationDetailsDto> Execute(IMaterializationContext context, CancellationToken cancellationToken);
}
