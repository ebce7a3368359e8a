/*
 * Extends the script evaluator so that scripts can read the source path and the extraction info
 * through the variables Source and Extraction.
 */
using Wellano.Extractors.Scripting;
using Wellano.Persistence.Core;


namespace Wellano.Persistence.Infos
{
    public sealed class FolderScriptEvaluator(ValidPath source, ExtractionInfo extraction) : XtractScriptEvaluator
    {
        private readonly ValidPath source = source;
        private readonly ExtractionInfo extraction = extraction;

        protected override void InitializeInternal()
        {
            // Runs the base setup first, so these two variables are added on top of whatever that
            // setup configures.
            base.InitializeInternal();
            Interpreter.SetVariable("Source", source);
            Interpreter.SetVariable("Extraction", extraction);
        }
    }
}
