/*
 * Client half of "get-certificates": it sends a store name and a location and collects the
 * certificates in the reply. Each reply string is a JSON object that is turned into a
 * CertificateInfo and appended to Result in arrival order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Io;
using Wellano.Json;
using Wellano.Rpc.Payload;
using Wellano.Security;

namespace Wellano.Rpc.Exchanges;

public class GetCertificatesClient : IExchange, IRpcResultClient<List<CertificateInfo>>
{
    private readonly string name;
    private readonly string location;
    private readonly PayloadParser certificateNamesParser;

    public List<CertificateInfo> Result { get; }

    public GetCertificatesClient(string location, string name)
    {
        this.name = name;
        this.location = location;

        Result = new List<CertificateInfo>();

        certificateNamesParser = new PayloadParserString(certJson => Result.Add(FromJsonString(certJson)));
    }

    public string ExchangeName() => "get-certificates";

    /// <summary>
    /// A StringReader over the text feeds JsonReader, and ReadJson fills a fresh CertificateInfo
    /// from it.
    /// </summary>
    private static CertificateInfo FromJsonString(string json)
    {
        using var input = new StringReader(json);
        var reader = new JsonReader(input);
        var ret = new CertificateInfo();
        ret.ReadJson(reader);
        return ret;
    }

    public async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken)
        where TIo : IWrite
    {
        // Name first, then location: the server's parsers read the store name first and the
        // location second, so swapping these would swap the values.
        await writer.WriteStringAsync(name, cancellationToken);
        await writer.WriteStringAsync(location, cancellationToken);
    }

    public IEnumerable<PayloadParser> GetPayloadParsers()
    {
        // Never ends, so any number of certificate strings are appended to Result.
        while (true)
        {
            yield return certificateNamesParser;
        }
    }
}
