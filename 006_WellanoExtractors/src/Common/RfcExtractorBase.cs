/*
 * Extends ExtractorBase with an RFC connection and derives LengthFactor from it, 2 when the
 * connection reports Unicode and 1 otherwise, for scaling offsets and widths such as those in
 * Bapi6118DaLo and BapiRet2.
 */
using ERPConnect;
using Wellano.Logging;

namespace Wellano.Extractors.Common
{
    public abstract class RfcExtractorBase<TExtractionDefinition> : ExtractorBase<TExtractionDefinition>
        where TExtractionDefinition : class, IRfcExtractionDefinition
    {
        protected int LengthFactor => Connection.IsUnicode ? 2 : 1;

        protected IR3Connection Connection { get; }

        protected RfcExtractorBase(IR3Connection connection, TExtractionDefinition definition)
            : base(definition)
        {
            Connection = connection;
        }
    }
}
