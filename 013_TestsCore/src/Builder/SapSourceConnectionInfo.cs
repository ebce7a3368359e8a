/*
 * Describes a source connection whose NewDefinition returns a new R3ConnectionDefinition on every
 * call.
 */
using Wellano.Connections;
using Wellano.Extractors.Common;


namespace Tests.Core.Builder
{
    public class SapSourceConnectionInfo : IConnectionInfo
    {
        public IConnectionDefinition NewDefinition()
        {
            return new R3ConnectionDefinition();
        }

        public ConnectionDirection Direction => ConnectionDirection.Source;
    }
}
