/*
 * Extends ExtractorBase with the OData connection that derived extractors use, and requires an
 * OData extraction definition.
 */
using Wellano.Logging;

namespace Wellano.Extractors.Common
{
    public abstract class ODataExtractorBase<TExtractionDefinition> : ExtractorBase<TExtractionDefinition>
        where TExtractionDefinition : class, IODataExtractionDefinition
    {
        protected IODataConnection Connection { get; }

        protected ODataExtractorBase(IODataConnection connection, TExtractionDefinition definition)
            : base(definition)
        {
            Connection = connection;
        }
    }
}
