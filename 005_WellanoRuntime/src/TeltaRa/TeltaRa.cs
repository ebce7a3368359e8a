/*
 * Starts extraction runs on a worker. StartRunLoggerAsync creates the RunLogger that StartRunAsync
 * later needs. StartRunAsync invokes the optional loading callback, loads and logs the license,
 * and validates it against the extraction count, the destination license name and the component
 * for the extraction type. It then passes non-Transaction jobs to ExtractionRuntime. Failures
 * other than HandledException are logged and mark the run as cancelled or errored before being
 * rethrown.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Logging;
using Wellano.Persistence;
using Wellano.Persistence.Core;
using Wellano.Persistence.Error;
using Wellano.Persistence.PathMappings;
using Wellano.Persistence.PathMappings.Collections;
using Wellano.Persistence.Secrets;
using Wellano.Runtime.Core;
using Wellano.Runtime.RunParameters;
using Wellano.Runtime.TransactionExtraction;

namespace Wellano.Runtime.TeltaRa
{
    public class TeltaRa
    {
        private readonly DateTime? _workerLoggerStartedAt;
        private readonly ExtractionRuntime<AuthenticatedEnvironment> _extractionRuntime;
        /// <summary>
        /// May be null; the shorter constructor passes null, so it is invoked with ?. below.
        /// </summary>
        private readonly Action<ExtractionJob> _onExtractionLoading;

        public TeltaRa(DateTime? workerLoggerStartedAt,
            ResultTableExtraction.IResultTableExecutor<AuthenticatedEnvironment> resultTableExecutor,
            Connections.Source.ISourceConnectorServerWindows sourceConnector,
            ConnectionPathMappings connectionPathMappings,
            FileInDirectoryPathMapping<ValidPath> extractionSourceMapping,
            Action<ExtractionJob> onExtractionLoading)
        {
            this._workerLoggerStartedAt = workerLoggerStartedAt;
            this._extractionRuntime = new(resultTableExecutor, sourceConnector);
            this._onExtractionLoading = onExtractionLoading;
        }

        /// <summary>
        /// Uses a new default ResultTableExecutor and no loading callback.
        /// </summary>
        public TeltaRa(DateTime? workerLoggerStartedAt,
            Connections.Source.ISourceConnectorServerWindows sourceConnector,
            ConnectionPathMappings connectionPathMappings,
            FileInDirectoryPathMapping<ValidPath> extractionSourceMapping)
            : this(workerLoggerStartedAt, new ResultTableExtraction.ResultTableExecutor<AuthenticatedEnvironment>(), sourceConnector, connectionPathMappings, extractionSourceMapping, null)
        {
        }

        /// <summary>
        /// Exposes the connector held by the extraction runtime created in the constructor.
        /// </summary>
        public Connections.Source.ISourceConnectorServerWindows SourceConnector => _extractionRuntime.SourceConnector;

        public Task<RunLogger> StartRunLoggerAsync<T>(T env, ValidPath extractionName, Wellano.Runtime.Core.IExtractionLock sync, CancellationToken cancellationToken) where T : ILogProvider, IStatisticsProvider
            => RunLogger.StartAsync(this._workerLoggerStartedAt, env.Log(), env.Statistics(), extractionName, sync, cancellationToken);

        public async Task<IWriteToDestination> StartRunAsync(AuthenticatedEnvironment env, ExtractionJob job, RunLogger logger, CancellationToken cancellationToken)
        {
            var (path, extraction) = job.Extraction;
            ExtractionType runtimeType = extraction.Type;
            LogWithSource log = logger.WithSource(runtimeType.ToString());
            try
            {
                // Runs before the license is loaded, so the callback sees the job even when
                // licensing then fails.
                this._onExtractionLoading?.Invoke(job);

                log.Inform($"Attempting to run {runtimeType} extraction '{((ValidPathBase)path).ToStringPath()}'.");

                try
                {
                    Licensing.ProductLicense license = await env.LoadLicenseAsync(cancellationToken);
                    // The serial number is recorded on the logger before the license kind is
                    // checked, so both kinds set it.
                    logger.SetLicense(license.SerialNumber);
                    if (license.Kind == Licensing.LicenseKind.Demo)
                    {
                        log.Inform($"Executing extraction with demo license.");
                        log.Inform($"Expiration Date: {license.ExpirationDate}");
                    }
                    else
                    {
                        log.Inform($"Licensee: {license.Licensee}");
                        log.Inform($"License Number: {license.SerialNumber}");
                        log.Inform($"Expiration Date: {license.ExpirationDate}");
                    }
                    // Any exception thrown by validation is not caught by the filter below and
                    // reaches the outer catch, which logs it and marks the run as errored.
                    env.LicenseValidator().ValidateServer(license, env.CountExtractions(), job.Destination.Content.DestinationInfo.LicenseName, runtimeType.IntoLicenseComponent());
                }
                catch (Exception e) when (e is NotFoundException or System.IO.FileNotFoundException)
                {
                    // A missing license, reported as NotFoundException or FileNotFoundException,
                    // is replaced by a generic exception that does not carry the original. The
                    // outer catch then logs it and sets the run error.
                    throw new System.Exception("No license was found.");
                }

                // Transaction runs are another version's (TransactionRuntime stays out of this
                // build); every other type gets the whole job.
                IWriteToDestination outputStream =
                    runtimeType == ExtractionType.Transaction ?
                        throw new NotSupportedException("Extraction type Transaction is not available.") :
                        await this._extractionRuntime.StartRunAsync(env, job, logger, cancellationToken);
                return outputStream;
            }
            catch (HandledException)
            {
                // HandledException is rethrown as is, with no extra logging and no change to the
                // run state.
                throw;
            }
            catch (Exception ex)
            {
                log.Err($"Error while starting the extraction.", ex);
                // OperationCanceledException also covers TaskCanceledException, so cancelled
                // awaits mark the run as cancelled rather than errored.
                if (ex is OperationCanceledException)
                {
                    await logger.SetRunCancelledAsync();
                }
                else
                {
                    await logger.SetRunErrorAsync();
                }

                // A bare throw keeps the original stack trace after the run state has been
                // recorded.
                throw;
            }
        }
    }
}
