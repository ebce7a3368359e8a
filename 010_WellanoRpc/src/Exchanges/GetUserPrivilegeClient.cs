/*
 * Client half of "get-user-privilege": it sends nothing and reads one string, parsed by enum name
 * into a Privilege and stored in Result.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Io;
using Wellano.Persistence.AccessControl;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc.Exchanges;

public class GetUserPrivilegeClient : IExchange, IRpcResultClient<Privilege>
{
    private readonly PayloadParserString parser;
    public Privilege Result { get; private set; }

    public string ExchangeName() => "get-user-privilege";

    public GetUserPrivilegeClient()
    {
        // Enum.Parse is case-sensitive; a name that is not a Privilege member throws
        // ArgumentException, and Result keeps its default value.
        parser = new PayloadParserString(s => Result = (Privilege)Enum.Parse(typeof(Privilege), s));
    }

    public Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken)
        where TIo : IWrite => Task.CompletedTask;

    public IEnumerable<PayloadParser> GetPayloadParsers()
    {
        yield return parser;
    }
}
