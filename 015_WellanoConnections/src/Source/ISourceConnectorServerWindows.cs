/*
 * Opens an R3 connection from a definition, an optional secret and an optional Windows identity,
 * logging to the given log.
 */
using ERPConnect;
using System.Security.Principal;
using Wellano.Extractors.Common;
using Wellano.Logging;

namespace Wellano.Connections.Source
{
    public interface ISourceConnectorServerWindows
    {
        IR3Connection Connect(ILog log, R3ConnectionDefinition source, string? secret, WindowsIdentity? identity);
    }
}
