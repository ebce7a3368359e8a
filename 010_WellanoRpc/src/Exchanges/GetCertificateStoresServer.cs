/*
 * Server half of "get-certificate-stores": it reads one location string and replies with the names
 * of the certificate stores listed in the registry for that location. The parser must fill
 * storeLocation before WriteToOutputAsync runs, otherwise the write throws
 * InvalidOperationException. Each subkey name under SystemCertificates in the chosen hive goes out
 * as its own string.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Win32;
using Wellano.Io;
using Wellano.Persistence.AccessControl;
using Wellano.Rpc.Payload;
using Wellano.Rpc.Server;

namespace Wellano.Rpc.Exchanges;

public sealed class GetCertificateStoresServer : IServerExchange
{
    private string? storeLocation;
    private readonly PayloadParserString storeLocationParser;

    public GetCertificateStoresServer()
    {
        storeLocationParser = new PayloadParserString(s => storeLocation = s);
    }

    public string ExchangeName() => "get-certificate-stores";

    public Privilege RequiredPrivilege() => Privilege.Server;

    public IEnumerable<PayloadParser> GetPayloadParsers()
    {
        yield return storeLocationParser;
    }

    public async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken)
        where TIo : IWrite
    {
        if (storeLocation is null)
            throw new InvalidOperationException();

        // Either "CurrentUser" or "Current User", in any case, selects HKEY_CURRENT_USER; every
        // other value, including "LocalMachine" or an unknown string, falls back to
        // HKEY_LOCAL_MACHINE.
        var registryLocation = storeLocation.Equals(nameof(StoreLocation.CurrentUser),
            StringComparison.OrdinalIgnoreCase) || storeLocation.Equals("Current User",
            StringComparison.OrdinalIgnoreCase)
            ? Registry.CurrentUser
            : Registry.LocalMachine;

        // Opened with writable false, so the key is only read; the using disposes it after the
        // loop.
        using var certificatesKey = registryLocation.OpenSubKey(@"SOFTWARE\Microsoft\SystemCertificates", false);

        foreach (var subKey in certificatesKey!.GetSubKeyNames())
        {
            await writer.WriteStringAsync(subKey, cancellationToken);
        }
    }
}
