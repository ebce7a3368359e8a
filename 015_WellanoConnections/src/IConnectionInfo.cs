using Wellano.Extractors.Common;

namespace Wellano.Connections
{
    /// <summary>
    /// This interface represents both DestinationInfo and SourceInfo.
    ///
    /// Destinations and Sources are by nature independent of each other. At no point, sources or destinations
    /// have to directly interact with each other. Systems like Extraction Management and Authorization management
    /// may leverage on that fact to work on sources and destinations uniformed.
    ///
    /// Therefore, this interface essentially abstracts the fact that there are destinations and sources. Instead,
    /// different uniform attributes are provided (name, icon, licensing, etc.), where usually one element exists
    /// on destination (e.g. “main” settings), and one element exists on source (e.g. “sub” settings as a _part_ of
    /// the extraction job). These different settings are then obtained via properties of this class.
    /// </summary>
    public interface IConnectionInfo
    {
        IConnectionDefinition NewDefinition();

        /// <summary>
        /// Says whether this connection type is a source, a destination or both.
        /// </summary>
        ConnectionDirection Direction { get; }
    }
}
