/*
 * Client half of the "get-certificate-stores" exchange: it sends one store location name and
 * passes each store name string the server returns to a caller's callback. The location enum is
 * turned into its name once, at construction, and that name is the only request payload.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Io;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc.Exchanges;

public class GetCertificateStoresClient : IExchange
{
    private readonly string location;
    private readonly PayloadParser storeNameParser;

    public string ExchangeName() => "get-certificate-stores";

    public GetCertificateStoresClient(
        System.Security.Cryptography.X509Certificates.StoreLocation location,
        Action<string> processStore)
    {
        this.location = location.ToString();
        storeNameParser = new PayloadParserString(processStore);
    }

    public Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken)
        where TIo : IWrite => writer.WriteStringAsync(location, cancellationToken).AsTask();

    public IEnumerable<PayloadParser> GetPayloadParsers()
    {
        // The sequence never ends, so every incoming string payload, however many there are, goes
        // to the same callback; the caller stops pulling parsers when the reply runs out.
        while (true)
        {
            yield return storeNameParser;
        }
    }
}
