/*
 * Provides a server exchange under a caller-chosen name that writes no output and registers no
 * payload parsers. It still reports RightToModifyExtraction as its required privilege.
 */
using Wellano.Persistence.AccessControl;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc.Exchanges;

public sealed class EmptyExchangeServer : IServerExchange
{
    private readonly string exchangeName;

    public EmptyExchangeServer(string exchangeName)
    {
        this.exchangeName = exchangeName;
    }

    public string ExchangeName()
    {
        return exchangeName;
    }

    public Privilege RequiredPrivilege()
    {
        return Privilege.RightToModifyExtraction;
    }

    /// <summary>
    /// Completes immediately without using the writer.
    /// </summary>
    public Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken)
        where TIo : Io.IWrite
    {
        return Task.CompletedTask;
    }

    public IEnumerable<PayloadParser> GetPayloadParsers()
    {
        yield break;
    }
}
