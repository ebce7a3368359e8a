/*
 * Supplies the inputs for a usage report: a source-tagged log, the product license, a stream of
 * per-run statistics, general environment statistics and the current product version, each fetched
 * asynchronously and cancellable.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Licensing;
using Wellano.Logging;
using Wellano.Persistence.Infos;
using Wellano.UsageData;
using Wellano.Common.VersionHistory;
namespace Wellano.UsageData;
public interface ICollectionEnvironment
{
    LogWithSource Log();
    Task<ProductLicense> CollectProductLicenseAsync(CancellationToken cancellationToken);
    /// <summary>
    /// Run statistics come back as an async stream rather than one result, and the call takes the
    /// system metadata and a creation timestamp.
    /// </summary>
    IAsyncEnumerable<RunUsageStatistics> CollectRunStatisticsAsync(UsageSystemMetadata usageSystemMetadata, DateTime createdAt, CancellationToken cancellationToken);
    Task<GeneralUsageStatistics> CollectEnvironmentStatisticsAsync(UsageDataSettings settings, CancellationToken cancellationToken);
    Task<VersionNumber> CollectCurrentVersionAsync(CancellationToken cancellationToken);
}
