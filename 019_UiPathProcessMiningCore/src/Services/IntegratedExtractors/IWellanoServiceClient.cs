/*
 * Uploads extraction client usage data and returns the outcome as a bool.
 */
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Services.IntegratedExtractors;

public interface IWellanoServiceClient
{
    Task<bool> UploadUsageDataAsync(ExtractionClientUsage clientUsage, CancellationToken cancellationToken);
}
