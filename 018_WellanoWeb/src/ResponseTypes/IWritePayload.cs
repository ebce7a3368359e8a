/*
 * A response body that carries its ResponseInfo and writes its payload to a stream, logging
 * through the given log.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Logging;
using Wellano.Persistence.Core;

namespace Wellano.Web.ResponseTypes;

public interface IWritePayload
{
    ResponseInfo ResponseInfo { get; }

    Task WritePayloadAsync(Stream s, LogWithSource log, CancellationToken cancellationToken);
}
