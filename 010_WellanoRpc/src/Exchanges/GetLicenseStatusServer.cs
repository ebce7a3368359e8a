/*
 * Server half of "get-license-status": it takes no request payload and checks the product name and
 * license path it was constructed with. It replies with two strings, the first item of the
 * ValidateLicense result via ToString and then the second item.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Io;
using Wellano.Persistence.AccessControl;
using Wellano.Rpc.Payload;
using Wellano.Rpc.Server;
using Wellano.SyntacticSugar;

namespace Wellano.Rpc.Exchanges;

public sealed partial class GetLicenseStatusServer : IServerExchange
{
    private string productName;
    private string licensePath;

    public GetLicenseStatusServer(in string productName, in string licensePath)
    {
        this.productName = productName;
        this.licensePath = licensePath;
    }

    public string ExchangeName() => "get-license-status";

    public Privilege RequiredPrivilege() => Privilege.Server;

    public async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken)
        where TIo : IWrite
    {
        // A null or empty product name or path throws ArgumentException before anything is
        // written, so the reply is empty rather than partial.
        if (productName.IsNullOrEmpty())
            throw new System.ArgumentException("Please specify the product name. It was null or empty.",
                nameof(productName));

        if (licensePath.IsNullOrEmpty())
            throw new System.ArgumentException("Please specify the license path. It was null or empty",
                nameof(licensePath));

        var result = ValidateLicense(productName, licensePath);

        // The two strings are the whole reply, and a reader must take them in this order.
        await writer.WriteStringAsync(result.Item1.ToString(), cancellationToken);
        await writer.WriteStringAsync(result.Item2, cancellationToken);
    }

    public IEnumerable<PayloadParser> GetPayloadParsers()
    {
        // No parsers, so the exchange carries no request payload.
        yield break;
    }
}
