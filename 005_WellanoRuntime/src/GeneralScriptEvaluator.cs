/*
 * Prepares the script interpreter by publishing the source adapter and extraction info as script
 * variables, and adds table-specific fields for table extractions.
 */
using System;
using Wellano.Persistence;
using Wellano.Persistence.Core;
using Wellano.Runtime.Scripting;
using Wellano.Extractors.Scripting;
using Entities = Wellano.Persistence.Infos;

namespace Wellano.Runtime
{
    public sealed class GeneralScriptEvaluator : XtractScriptEvaluator
    {
        public GeneralScriptEvaluator(SourceScriptAdapter source, Entities.ExtractionInfo extraction)
        {
            this.source = source;
            this.extraction = extraction;
        }

        private readonly SourceScriptAdapter source;

        private readonly Entities.ExtractionInfo extraction;

        /// <summary>
        /// Scripts always get Source and Extraction. Table extractions also get a type-specific
        /// variable (ODP's is not part of this build).
        /// </summary>
        protected override void InitializeInternal()
        {
            base.InitializeInternal();
            Interpreter.SetVariable($"Source", source);
            Interpreter.SetVariable($"Extraction", extraction);

            if (extraction.Type == ExtractionType.Table)
            {
                // A table extraction without a definition fails here with ArgumentNullException,
                // before any script runs.
                if (extraction.ExtractionDefinition is null)
                {
                    throw new ArgumentNullException(nameof(extraction.ExtractionDefinition));
                }

                // The cast means a table-type extraction that holds any other definition type
                // throws InvalidCastException.
                Interpreter.SetVariable($"TableExtraction", new TableExtractionScriptingFields((Wellano.Extractors.Table.TableExtractionDefinition)extraction.ExtractionDefinition));
            }
        }
    }
}
