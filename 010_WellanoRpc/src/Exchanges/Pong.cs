using Wellano.Persistence.AccessControl;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc.Exchanges;

/// <summary>
/// Answers a ping: the client sends its build, which is handed to processClientBuild, and the
/// reply carries no payload.
/// </summary>
public sealed class Pong : IServerExchange
{
    private readonly string exchangeName;
    private readonly PayloadParserString buildParser;

    public Pong(string exchangeName, Action<string> processClientBuild)
    {
        this.exchangeName = exchangeName;
        buildParser = new PayloadParserString(processClientBuild);
    }

    public string ExchangeName() => exchangeName;

    public Privilege RequiredPrivilege() => Privilege.Exchanges;

    public Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken)
        where TIo : Io.IWrite => Task.CompletedTask;

    public IEnumerable<PayloadParser> GetPayloadParsers()
    {
        yield return buildParser;
    }
}
