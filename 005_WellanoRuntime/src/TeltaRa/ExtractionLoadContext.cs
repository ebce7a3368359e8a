/*
 * Assembles everything an extraction run needs before it starts, then returns it as an
 * ExtractionRunContext. StartRunAsync builds a short-lived load context over the environment, job
 * and logger. It loads the extraction definition first, then the destination settings, whose name
 * generator needs the definition's technical name. It then hands definition and settings to the
 * script/parameter step and wraps the result in an ExtractionInfo. Finally it loads a conversion
 * built from definition, settings and stored key and column data, except on the parameter-output
 * path, where the conversion stays null.
 */
using Wellano.Connections;
using Wellano.Connections.Source;
using Wellano.Extractors.Common;
using Wellano.Extractors.Scripting;
using Wellano.Logging;
using Wellano.Net.StdioProtocol;
using Wellano.Persistence;
using Wellano.Persistence.Core;
using Wellano.Persistence.Infos;
using Wellano.Persistence.Monitoring;
using Wellano.Runtime.Conversion;
using Wellano.Runtime.Core;
using Wellano.Runtime.Extensions;
using Wellano.Runtime.RunParameters;
using Wellano.Runtime.Scripting;
using Wellano.Common;

namespace Wellano.Runtime.TeltaRa;

internal readonly struct ExtractionLoadContext<TEnv>(
    TEnv env,
    ExtractionJob job,
    RunLogger logger
)
    where TEnv : IExtractionProvider,
        ICryptoProvider,
        IConnectionProvider,
        ILegacySourcePasswordsSupport,
        IUserContextProvider,
        ICacheProvider,
        IFeatureFlags
{
    private readonly TEnv env = env;
    private readonly ExtractionJob job = job;
    private readonly RunLogger logger = logger;
    /// <summary>
    /// Every log line from this context carries the struct's name as its source.
    /// </summary>
    private readonly Logging.LogWithSource log = logger.WithSource(nameof(ExtractionLoadContext<TEnv>));

    private async Task<IExtractionDefinition> LoadExtractionDefinitionAsync(
        CancellationToken cancellationToken
    )
    {
        var (extractionName, extraction) = job.Extraction;

        // Starts from an empty definition of the kind matching the extraction type, which the
        // environment then fills in place.
        var definition = extraction.Type.ToExtractionDefinition();
        log.Debug($"Attempting to load {definition.GetType()} information for extraction {extractionName.ToStringPath()}");

        await env.LoadExtractionDefinitionAsync(extractionName, definition, cancellationToken);
        return definition;
    }

    private async Task<DestinationSettingsBase> LoadDestinationSettingsAsync(
        string techName,
        CancellationToken cancellationToken
    )
    {
        var extractionName = job.Extraction.Identifier;

        // Fresh defaults get the run's logger and statistics attached before any stored settings
        // are read.
        var destinationSettings = job.Destination.Content.NewSettings();
        destinationSettings.Logger = logger;
        destinationSettings.Run = logger.Stats.Content;

        // The name generator and SAP date conversion are set up on the defaults, so they are in
        // place before the read may replace the object.
        destinationSettings.InitNameGenerator(techName, extractionName);
        destinationSettings.InitSapDateConversion();

        if (job.LoadDestinationSettings)
        {
            try
            {
                // The defaults are passed in, and whatever the store returns replaces them.
                destinationSettings = await env.Extractions().ReadDestinationSettingsAsync(
                    extractionName,
                    destinationSettings,
                    cancellationToken
                );
            }
            catch (Persistence.Error.NotFoundException)
            {
                // continue with defaults
            }
        }

        return destinationSettings;
    }

    private async Task<Conversion.Conversion?> LoadConversion(
        IExtractionDefinition definition,
        DestinationSettingsBase destinationSettings,
        CancellationToken cancellationToken
    )
    {
        var (extractionName, _) = job.Extraction;

        var destinationDefinition = job.Destination.Content;
        // The stored primary-key transform and column order are combined with the definition,
        // destination and settings into the conversion.
        var pkTransform = await env.Extractions().ReadPrimaryKeysAsync(
            extractionName,
            cancellationToken
        );

        var colOrder = await env.Extractions().ReadColumnOrderAsync(
            extractionName,
            cancellationToken
        );
        var info = Conversion.Conversion.New(
            definition,
            pkTransform,
            destinationDefinition,
            destinationSettings,
            job.Source.Identifier.ItemName,
            colOrder
        );
        return info;
    }

    internal static async Task<ExtractionRunContext<TEnv>> StartRunAsync(
        TEnv environment,
        ExtractionRuntime<TEnv> runtime,
        ExtractionJob job,
        RunLogger logger,
        CancellationToken cancellationToken
    )
    {
        var stats = logger.Stats;

        var sourceName = job.Source.Identifier;
        var extractionName = job.Extraction.Identifier;
        var extractionType = job.Extraction.Content.Type;
        var destinationDefinition = job.Destination.Content;
        var parameterContext = job.Parameters;

        // Only BAPI extractions that write into a destination supporting complex parameter sets
        // with a parameter-output result use this path; it later skips loading the conversion.
        var usesParameterOutputApi =
            extractionType == ExtractionType.Bapi
            && destinationDefinition.DestinationInfo is
            { ComplexParameterSetsSupported: true, DestinationResultType: DestinationResultType.ParameterOutput };

        var load = new ExtractionLoadContext<TEnv>(environment, job, logger);
        var extractionDefinition = await load.LoadExtractionDefinitionAsync(cancellationToken);
        var destinationSettings = await load.LoadDestinationSettingsAsync(extractionDefinition.TechnicalName, cancellationToken);

        // Receives the loaded definition and settings, so it must run after both loads and before
        // the ExtractionInfo and conversion are built from them.
        ScriptParameterContext.EvaluateScriptsXorApplyParameters(
            parameterContext,
            logger,
            usesParameterOutputApi,
            extractionDefinition,
            destinationDefinition,
            destinationSettings
        );

        // Field infos came only from ODP and cube definitions, families not in this build, so
        // every type gets an empty list and an empty context.
        var (fieldInfos, context) = extractionDefinition switch
        {
            _ => (new NamedList<FieldInfo>(), string.Empty),
        };

        var extractionInfo = new ExtractionInfo(
            extractionName,
            stats.Content.StartedAt,
            extractionType,
            context,
            fieldInfos,
            extractionDefinition
        );

        // Gives the name generator an evaluator over the source name and extraction info; nothing
        // happens when the settings have no name generator.
        destinationSettings.NameGenerator?.UseScriptEvaluator(
            new GeneralScriptEvaluator(
                new SourceScriptAdapter(sourceName),
                extractionInfo
            )
        );

        // On the parameter-output path no conversion is loaded, and the flag is passed on so the
        // run context knows why it is null.
        Conversion.Conversion? conversion =
            usesParameterOutputApi
                ? null
                : await load.LoadConversion(
                    extractionDefinition,
                    destinationSettings,
                    cancellationToken
                );

        return new ExtractionRunContext<TEnv>(
            runtime,
            job,
            logger,
            usesParameterOutputApi,
            extractionDefinition,
            conversion,
            extractionInfo,
            destinationDefinition,
            destinationSettings,
            environment
        );
    }
}
