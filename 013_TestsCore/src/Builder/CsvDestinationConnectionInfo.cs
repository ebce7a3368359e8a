/*
 * Describes a destination connection whose NewDefinition returns a fresh CsvDestinationDefinition
 * on every call.
 */
using Wellano.Connections;
using Wellano.Extractors.Common;


namespace Tests.Core.Builder
{
    internal class CsvDestinationConnectionInfo : IConnectionInfo
    {
        public IConnectionDefinition NewDefinition()
        {
            return new CsvDestinationDefinition();
        }

        public ConnectionDirection Direction => ConnectionDirection.Destination;
    }
}
