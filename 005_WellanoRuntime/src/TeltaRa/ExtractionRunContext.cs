/*
 * Holds the state of one extraction run and starts it. StartAsync logs the source, the destination
 * and any open connection, then starts either the result-table path or the output-parameter path,
 * depending on usesParameterOutputApi. OpenConnectionAsync returns the connection the job already
 * holds, or opens an R3 connection using stored secrets and the current Windows identity.
 * BuildDestination wraps a caller's stream, the job info and the user identity into a destination
 * made from the destination definition and settings. Every field is set once in the constructor
 * and only read afterwards.
 */
using System;
using System.IO;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using ERPConnect;
using Wellano.Connections;
using Wellano.Extractors.Common;
using Wellano.Logging;
using Wellano.Persistence.Core;
using Wellano.Persistence.Infos;
using Wellano.Runtime.Core;

namespace Wellano.Runtime.TeltaRa
{
    public partial class ExtractionRunContext<TEnv>
        where TEnv : ICryptoProvider, IConnectionProvider, ILegacySourcePasswordsSupport, IUserContextProvider, ICacheProvider, IExtractionProvider, IFeatureFlags
    {
        /// <summary>
        /// Supplies the source connector that OpenConnectionAsync uses to open new R3 connections.
        /// </summary>
        private readonly ExtractionRuntime<TEnv> runtime;
        private readonly TEnv env;
        private readonly ExtractionJob job;
        internal readonly RunLogger Logger;
        private readonly LogWithSource log;
        /// <summary>
        /// Chooses the start path in StartAsync: false leads to result-table extraction, true leads
        /// to the output-parameter path.
        /// </summary>
        private readonly bool usesParameterOutputApi;
        internal readonly IExtractionDefinition Definition;
        internal readonly Conversion.Conversion Conversion;
        private readonly ExtractionInfo extractionInfo;
        private readonly IDestinationDefinition destinationDefinition;
        private readonly DestinationSettingsBase destinationSettings;

        internal ValidPath ExtractionName => job.Extraction.Identifier;

        internal ExtractionRunContext(
            ExtractionRuntime<TEnv> runtime,
            ExtractionJob job,
            RunLogger logger,
            bool usesParameterOutputApi,
            IExtractionDefinition definition,
            Conversion.Conversion conversion,
            ExtractionInfo extractionInfo,
            IDestinationDefinition destinationDefinition,
            DestinationSettingsBase destinationSettingsBase,
            TEnv env)
        {
            this.runtime = runtime;
            this.job = job;
            Logger = logger;
            // The source-tagged logger is used for this class's own messages, while the untagged
            // Logger is handed to the source connector.
            log = Logger.WithSource(nameof(ExtractionRunContext<TEnv>));
            this.usesParameterOutputApi = usesParameterOutputApi;
            Definition = definition;
            Conversion = conversion;
            this.extractionInfo = extractionInfo;
            this.destinationDefinition = destinationDefinition;
            destinationSettings = destinationSettingsBase;
            this.env = env;
        }

        internal async Task<IODataConnection> GetODataConnectionAsync(CancellationToken cancellationToken)
        {
            // The OData family is not part of this build.
            await Task.CompletedTask;
            throw new NotSupportedException($"Source {job.Source.Content.ConnectionType} is not available.");
        }

        internal async Task<IR3Connection> OpenConnectionAsync(CancellationToken cancellationToken)
        {
            // Guards the cast made when the source resource is built below, so any other
            // connection type fails with InvalidOperationException.
            if (job.Source.Content is not R3ConnectionDefinition)
            {
                throw new InvalidOperationException("Expected source R3ConnectionDefinition");
            }

            // A connection the job already holds is returned as it is, so the credentials mode
            // below is only checked when a new connection must be opened.
            if (job.TryGetConnection(out var existingConnection))
            {
                return existingConnection;
            }

            var source = new Resource<ValidPath, R3ConnectionDefinition>(job.Source.Identifier, (R3ConnectionDefinition)job.Source.Content);

            // Only Stored credentials can open a connection here. Prompt fails because this path
            // receives no typed-in credentials, and any other mode fails with
            // NotSupportedException carrying the mode's name.
            switch (source.Content.SapCredentialsMode)
            {
                case SapCredentialsMode.Stored:
                    var secrets = await env.Connections().ReadSecretsAsync(source.Identifier, source.Content, cancellationToken);
                    // The identity is null when there is no user context or no identity, and the
                    // connector is then called without one.
                    return runtime.SourceConnector.Connect(
                        Logger,
                        source.Content,
                        secrets.Password,
                        (WindowsIdentity)env.UserContext()?.GetIdentity());
                case SapCredentialsMode.Prompt:
                    throw new InvalidOperationException("The source requires SAP Authentication, but no credentials were provided.");
                default:
                    throw new NotSupportedException(source.Content.SapCredentialsMode.ToString());
            }
        }

        internal IODataConnection GetOdataConnection()
        {
            return job.ODataConnection;
        }

        public IDestination BuildDestination(Stream s)
        {
            // Logging happens only when an identity exists, but JobInfo gets the identity either
            // way, so a destination can receive null.
            var identity = env.UserContext()?.GetIdentity();
            if (identity != null)
            {
                log.Debug($"Passing identity to destination: {identity.Name}; authenticated: {identity.IsAuthenticated}");
            }

            var jobInfo = new JobInfo(job.Source.Identifier, extractionInfo, s, identity);
            return destinationDefinition.NewDestination(destinationSettings, jobInfo);
        }

        private async Task<IWriteToDestination> StartOutputParameterExtractionAsync(CancellationToken cancellationToken)
        {
            if (Definition is not IRfcExtractionDefinition rfcExtractionDefinition)
            {
                throw new InvalidOperationException("Expected IRfcExtractionDefinition");
            }

            var connection = job.Connection ?? await OpenConnectionAsync(cancellationToken);
            // The parameter-output extractor is the BAPI family's, which is not part of this build.
            _ = rfcExtractionDefinition.NewExtractor(connection);
            cancellationToken.ThrowIfCancellationRequested();

            try
            {
                CollectSapUsageData(connection);
            }
            catch (Exception)
            {
            }

            throw new NotSupportedException("Extraction type BAPI is not available.");
        }

        public Task<IWriteToDestination> StartAsync(CancellationToken cancellationToken)
        {
            log.Inform($"Extraction is using:");
            log.Inform($"Source: '{job.Source.Identifier.ToStringPath()}'");

            // The destination name is skipped only for "http-csv" when its result type is Stream.
            // For example, http-csv with a non-stream result type is still logged.
            if (!job.Destination.Identifier.ItemName.Equals("http-csv")
                || job.Destination.Content.DestinationInfo.DestinationResultType != DestinationResultType.Stream)
            {
                log.Inform($"Destination: '{job.Destination.Identifier.ItemName}'");
            }

            // Details are logged only when the job already holds an R3Connection, because
            // StartAsync itself opens nothing.
            if (job.Connection is R3Connection connection)
            {
                log.Inform($"Connection: Host - '{connection.Host}'; Instance - {connection.SystemNumber}; Release - {connection.KernelRelease}; CodePage - {connection.Codepage}; User - {connection.UserName}; Language - {connection.Language}, Unicode - {connection.IsUnicode}");
            }

            // This only records whether cancellation was requested before starting. The run is not
            // stopped here, and handling cancellation is left to the chosen start path.
            log.Inform($"Running was aborted = {cancellationToken.IsCancellationRequested}");

            if (!usesParameterOutputApi)
            {
                return StartResultTableExtractionAsync(cancellationToken);
            }

            return StartOutputParameterExtractionAsync(cancellationToken);
        }
    }
}
