using Wellano.Net.StdioProtocol;

namespace Wellano.Runtime.Core;

/// <summary>
/// The stores and services of the runtime, as RuntimeEnvironment hands them out.
/// </summary>
public interface IEnvironment
    : IExtractionProvider,
      IConnectionProvider,
      IStatisticsProvider,
      ICryptoProvider,
      ICacheProvider,
      ILicenseProvider,
      ILegacySourcePasswordsSupport,
      IExtractionCancellationRegister
{
}
