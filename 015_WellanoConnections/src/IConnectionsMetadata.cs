using Wellano.Extractors.Common;

namespace Wellano.Connections
{
    /// <summary>
    /// Provides information about registered Source/Destination types, etc.
    /// </summary>
    public interface IConnectionsMetadata
    {
        /// <summary>
        /// Looks up the information registered for a connection type.
        /// </summary>
        IConnectionInfo GetInfo(ConnectionType connectionType);
    }
}
