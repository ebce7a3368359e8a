/*
 * Server half of "get-certificates": it reads a store name and then a location, opens that X509
 * store read-only and writes one JSON string per certificate that has a DNS subject alternative
 * name. The output holds the DNS name, issuer, expiry and thumbprint; certificates without that
 * name are left out. Both parsers must have run before WriteToOutputAsync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Io;
using Wellano.Json;
using Wellano.Persistence.AccessControl;
using Wellano.Rpc.Payload;
using Wellano.Rpc.Server;
using Wellano.Security;


namespace Wellano.Rpc.Exchanges;

public sealed class GetCertificatesServer : IServerExchange
{
    private string? storeName;
    private string? storeLocation;
    private readonly PayloadParserString storeNameParser;
    private readonly PayloadParserString storeLocationParser;

    public GetCertificatesServer()
    {
        storeNameParser = new PayloadParserString(s => storeName = s);
        storeLocationParser = new PayloadParserString(s => storeLocation = s);
    }

    public string ExchangeName() => "get-certificates";

    public Privilege RequiredPrivilege() => Privilege.Server;

    public IEnumerable<PayloadParser> GetPayloadParsers()
    {
        yield return storeNameParser;
        yield return storeLocationParser;
    }

    public async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken)
        where TIo : IWrite
    {
        // Reached when either payload was not received; nothing is written then.
        if (storeName is null || storeLocation is null)
            throw new InvalidOperationException();

        var storeNameParsed = storeName;
        // Enum.Parse is case-sensitive here, so "CurrentUser" or "LocalMachine" parse, while
        // "Current User" or "currentuser" throw ArgumentException.
        var storeLocationParsed =
            Enum.Parse<StoreLocation>(storeLocation);

        var store = new X509Store(storeNameParsed, storeLocationParsed);

        store.Open(OpenFlags.ReadOnly);

        // Lazy projection: each certificate is converted only as the foreach below pulls it.
        var allCerts = store.Certificates.Cast<X509Certificate2>().Select(cert => new CertificateInfo
        {
            SubjectAltName = cert.GetNameInfo(X509NameType.DnsFromAlternativeName, false),
            Issuer = cert.Issuer,
            NotAfter = cert.NotAfter,
            Thumbprint = cert.Thumbprint
        });

        // Certificates whose DNS alternative name came back null or empty are dropped before
        // serialization.
        var subjectAltNames = allCerts.Where(cert => !string.IsNullOrEmpty(cert.SubjectAltName))
            .Select(JsonWriter.ToJson)!;

        foreach (var item in subjectAltNames!)
        {
            await writer.WriteStringAsync(item, cancellationToken);
        }
    }
}
