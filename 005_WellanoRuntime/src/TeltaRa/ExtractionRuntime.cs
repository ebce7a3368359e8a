/*
 * Bundles the two services an extraction run needs, the result-table executor and the source
 * connector, and starts runs with them. StartRunAsync first awaits ExtractionLoadContext to
 * prepare the run for the job, then awaits StartAsync on the result to get the destination writer.
 */
using System.Threading;
using System.Threading.Tasks;
using Wellano.Connections.Source;
using Wellano.Runtime.Core;
using Wellano.Runtime.ResultTableExtraction;

namespace Wellano.Runtime.TeltaRa
{
    /// <summary>
    /// As a readonly struct it is copied by value, and both fields are set only in the constructor.
    /// </summary>
    internal readonly struct ExtractionRuntime<TEnv>
        where TEnv : IExtractionProvider, ICryptoProvider, IConnectionProvider, ILegacySourcePasswordsSupport, IUserContextProvider, ICacheProvider, IFeatureFlags
    {
        internal readonly IResultTableExecutor<TEnv> ResultTableExecutor;
        internal readonly ISourceConnectorServerWindows SourceConnector;

        internal ExtractionRuntime(IResultTableExecutor<TEnv> resultTableExecutor, ISourceConnectorServerWindows sourceConnector)
        {
            ResultTableExecutor = resultTableExecutor;
            SourceConnector = sourceConnector;
        }

        internal async Task<IWriteToDestination> StartRunAsync(TEnv env, ExtractionJob job, RunLogger logger, CancellationToken cancellationToken)
        {
            // Two awaits happen in sequence: preparation must finish before StartAsync can be
            // called on its result.
            return await (await ExtractionLoadContext<TEnv>.StartRunAsync(env, this, job, logger, cancellationToken)).StartAsync(cancellationToken);
        }
    }
}
