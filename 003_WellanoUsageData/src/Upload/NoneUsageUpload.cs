/*
 * Upload strategy that sends nothing: the factory ignores its arguments, and Dispose has nothing
 * to release.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Licensing;
using Wellano.Logging;
using Wellano.UsageData;
using Wellano.Common.VersionHistory;
namespace Wellano.UsageData.Upload;
public sealed class NoneUsageUpload : IUsageUploadStrategy, System.IDisposable
{
    public static IUsageUploadStrategy CreateFrom(LicenseProduct product, UsageDataSettings settings, ILog logger) => new NoneUsageUpload();
    /// <summary>
    /// Every attempt completes with false, so callers always see the upload as not accepted.
    /// </summary>
    public async Task<bool> TryUploadAsync(ProductLicense license, VersionNumber productVersion, UsageUploadObject payload, CancellationToken cancellationToken) => await Task.FromResult(false);
    public void Dispose() { }
}
