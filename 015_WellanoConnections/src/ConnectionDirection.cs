/*
 * Flags for whether a connection is a destination, a source, or both.
 */
namespace Wellano.Connections
{
    [System.Flags]
    public enum ConnectionDirection
    {
        Undefined = 0,
        Destination = 1 << 0,
        Source = 1 << 1,
    }
}
