/*
 * Sets up and starts transaction extractions. TransactionRuntime.StartRunAsync gathers the source
 * commands, connection definition, secrets and connection factory from the environment and packs
 * them into a TransactionInput. TransactionRunContext pairs that input with the extraction name,
 * parameter context and logger. It then starts TransactionExtractionRunner with a
 * TransactionExtractor built from the input and parameter context. Both types are readonly structs
 * that keep the references they were given.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Extractors.Common;
using Wellano.Logging;
using Wellano.Persistence;
using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings;
using Wellano.Persistence.PathMappings.Collections;
using Wellano.Persistence.Secrets;
using Wellano.Runtime.Core;
using Wellano.Runtime.RunParameters;
using Wellano.Runtime.TransactionExtraction;

namespace Wellano.Runtime.TeltaRa
{
    internal readonly struct TransactionRunContext
    {
        private readonly ValidPath extractionName;
        private readonly ParameterContext parameterContext;
        private readonly RunLogger logger;
        private readonly TransactionInput input;

        internal TransactionRunContext(ValidPath extractionName, ParameterContext parameterContext, RunLogger logger, TransactionInput input)
        {
            this.extractionName = extractionName;
            this.parameterContext = parameterContext;
            this.logger = logger;
            this.input = input;
        }

        /// <summary>
        /// Static, so it uses none of the context's fields; it only wraps the given stream in a
        /// TransactionDestination.
        /// </summary>
        public static Connections.IDestination BuildDestination(Stream s)
        {
            return new TransactionDestination(s);
        }


        public async Task<IWriteToDestination> StartAsync(CancellationToken cancellationToken)
        {
            // A new TransactionExtractor is built on each call from the stored input and parameter
            // context.
            return await TransactionExtractionRunner.StartAsync(new TransactionExtractor(this.input, this.parameterContext),
                this.logger, this.extractionName, cancellationToken);
        }
    }

    internal readonly struct TransactionRuntime
    {
        private readonly ConnectionPathMappings connectionPathMappings;
        private readonly FileInDirectoryPathMapping<ValidPath> extractionSourcePathMappings;

        internal TransactionRuntime(ConnectionPathMappings connectionPathMappings, FileInDirectoryPathMapping<ValidPath> extractionSourcePathMappings)
        {
            this.connectionPathMappings = connectionPathMappings;
            this.extractionSourcePathMappings = extractionSourcePathMappings;
        }

        internal async Task<IWriteToDestination> StartRunAsync<TEnv>(TEnv environment, Resource<ValidPath, Persistence.Extraction> extraction,
            ParameterContext parameterContext, RunLogger logger, CancellationToken cancellationToken)
            where TEnv : ICryptoProvider, IConnectionProvider, ILegacySourcePasswordsSupport
        {
            var (extractionName, extractionContent) = extraction;
            // The source path is set on the logger before any awaited loading, so entries from the
            // later steps carry it.
            logger.SetSourcePath(extractionName.ToStringPath());

            LogWithSource log = logger.WithSource(extractionContent.ExtractionInfo.Type.ToString());
            log.Inform($"Attempting to run transaction '{(ValidPathBase)extractionName}'.");

            // Builds a command map keyed by string from the extraction elements, using the
            // environment's source password resolvers and the source path mappings.
            System.Collections.Generic.IDictionary<string, ISourceCommand> commands = await TransactionInput.GetCommandResultMapAsync(
                extractionContent.Elements, environment.GetSourcePasswordResolvers(),
                this.extractionSourcePathMappings, cancellationToken);

            // The connection definition and the secrets both come from the same decrypted source
            // connection: the definition from its Resource, the secrets from the connection
            // itself.
            IConnectionDefinition connDef = await environment.GetConnectionDefinitionAsync(extractionContent.ExtractionInfo.DecryptedSourceConnection.Resource, cancellationToken);
            UnprotectedSecrets secrets = await environment.GetSecretsAsync(extractionContent.ExtractionInfo.DecryptedSourceConnection, cancellationToken);

            // The factory is chosen by the connection definition that was just loaded, so this
            // step must come after that load.
            SourceConnectionFactory factory = this.connectionPathMappings.GetFactoryForConnection(connDef);
            IDestinationDefinition destDef = extractionContent.Destination.Content;

            TransactionInput input = new(factory, connDef, secrets, consumerName: environment.GetConsumerName(),
                extractionContent.ExtractionInfo, destDef, commands);
            TransactionRunContext context = new(extractionName, parameterContext, logger, input);

            IWriteToDestination s = await context.StartAsync(cancellationToken);
            return s;
        }

    }

}
