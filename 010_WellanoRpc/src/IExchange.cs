using Wellano.Io;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc;

/// <summary>
/// One named request/response: writes its units and hands out the parsers for the units it receives.
/// </summary>
public interface IExchange
{
    string ExchangeName();

    Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken) where TIo : IWrite;

    IEnumerable<PayloadParser> GetPayloadParsers();
}
