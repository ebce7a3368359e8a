/*
 * Upload contract: a static factory builds a disposable strategy from product, settings and
 * logger, and TryUploadAsync reports through its bool whether the license, version and payload
 * were accepted.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Licensing;
using Wellano.Logging;
using Wellano.UsageData;
using Wellano.Common.VersionHistory;
namespace Wellano.UsageData.Upload;
public interface IUsageUploadStrategy : System.IDisposable
{
    static abstract IUsageUploadStrategy CreateFrom(LicenseProduct product, UsageDataSettings settings, ILog logger);
    Task<bool> TryUploadAsync(ProductLicense license, VersionNumber productVersion, UsageUploadObject payload, CancellationToken cancellationToken);
}
