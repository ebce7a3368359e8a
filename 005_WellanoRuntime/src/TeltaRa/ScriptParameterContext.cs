/*
 * Applies runtime parameters to an extraction and its destination, unless the extraction evaluates
 * its own script. EvaluateScriptsXorApplyParameters is the entry point. A successful script
 * returns early, and a missing parameter processor only logs a warning. Otherwise it wraps the
 * processor in a context, picks the overload matching the extraction's type, and then applies
 * destination parameters. Table extractions match parameter names case-insensitively, while other
 * extractions look names up by dictionary key.
 */
using System;
using System.Collections.Generic;
using Wellano.Connections;
using Wellano.Extractors.Common;
using Wellano.Extractors.Scripting;
using Wellano.Extractors.Table;
using Wellano.Logging;
using Wellano.Runtime.RunParameters;

namespace Wellano.Runtime.TeltaRa
{
    internal readonly struct ScriptParameterContext
    {
        private readonly ParameterProcessor parameterProcessor;
        private readonly ILog logger;

        private ScriptParameterContext(in ParameterProcessor parameterProcessor, ILog logger)
        {
            this.parameterProcessor = parameterProcessor;
            this.logger = logger;
        }

        private void ApplyParameters(IDestinationDefinition definition, DestinationSettingsBase settings)
        {
            // Sets the legacy mapping on the settings as CustomParameters before the definition's
            // own run parameters are mapped and applied.
            settings.CustomParameters = parameterProcessor.BuildLegacyParameterMapping();
            var parameterSet = new ComplexRuntimeParameterSet(definition.RunParameters());
            var mapping = parameterProcessor.BuildSimpleMapping(parameterSet);
            // The dictionary's TryGetValue serves directly as the lookup delegate the definition
            // calls for each parameter.
            definition.ApplyRuntimeParameters(mapping.TryGetValue);
        }

        private void ApplyParameters(TableExtractionDefinition table)
        {
            IComplexParameterizableObject parameterization = table.Parameterization;
            var log = logger;
            var mapping = parameterProcessor.BuildSimpleMapping(in parameterization, in log);
            Func<RuntimeParameter, object> getValue = p => GetValue(mapping, p);
            parameterization.ApplyParameterValues(in getValue, in log);
        }

        /// <summary>
        /// Scans linearly and returns the first entry whose name matches regardless of case, for
        /// example a stored "MaxRows" answering a request for "maxrows". If no name matches, it
        /// returns null, and with names differing only in case the first one in enumeration order
        /// wins.
        /// </summary>
        private static object GetValue(Dictionary<RuntimeParameter, object> mapping, RuntimeParameter p)
        {
            foreach (var (parameter, value) in mapping)
            {
                if (parameter.Name.Equals(p.Name, StringComparison.InvariantCultureIgnoreCase))
                {
                    return value;
                }
            }

            return null;
        }

        private void ApplyParameters(IExtractionDefinition definition)
        {
            var parameterization = definition.Parameterization;
            var mapping = parameterProcessor.BuildSimpleMapping(in parameterization, in logger);
            // Lookup uses the dictionary key itself rather than the name, and gives null for any
            // parameter missing from the mapping.
            Func<RuntimeParameter, object> getValue = p => mapping.TryGetValue(p, out var value) ? value : null;
            parameterization.ApplyParameterValues(in getValue, in logger);
        }

        internal static void EvaluateScriptsXorApplyParameters(
            ParameterContext parameterContext,
            ILog logger,
            bool usesParameterOutputApi,
            IExtractionDefinition extractionDefinition,
            IDestinationDefinition destinationDefinition,
            DestinationSettingsBase destinationSettings)
        {
            var log = logger.WithSource(nameof(ScriptParameterContext));

            // A script that evaluates successfully replaces parameter application completely, for
            // the extraction and the destination alike.
            if (extractionDefinition is IScriptSupport scriptSupport && scriptSupport.TryEvaluateScript())
            {
                return;
            }

            // Without a processor nothing is applied, and only a warning is logged.
            if (parameterContext.ParameterProcessor is not { } parameterProcessor)
            {
                log.Warn($"Parameters are not available in this runtime environment.");
                return;
            }

            var context = new ScriptParameterContext(in parameterProcessor, logger);
            if (usesParameterOutputApi)
            {
                // The parameter-output path is the BAPI family's, which is not part of this build.
                throw new NotSupportedException("Extraction type BAPI is not available.");
            }
            else if (extractionDefinition is TableExtractionDefinition table)
            {
                context.ApplyParameters(table);
            }
            else
            {
                context.ApplyParameters(extractionDefinition);
            }

            // Destination parameters are applied after either extraction branch that gets this
            // far.
            context.ApplyParameters(destinationDefinition, destinationSettings);
        }
    }
}
