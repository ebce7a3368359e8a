/*
 * Server exchange that stores connection secrets. The first parser checks READ and CONFIGURE on
 * the server and on the received item path before recording the path. The second parser takes a
 * JSON string, deserializes it as unprotected secrets and writes them for that path through the
 * connection stores. All the work happens during parsing, so WriteToOutputAsync sends nothing
 * back.
 */
using Wellano.Connections;
using Wellano.Json;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.Secrets;
using Wellano.Persistence.Stores;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc.Exchanges
{
    public sealed class SetSecretsServer : IServerExchange
    {
        private readonly PayloadParser itemNameParser;
        private readonly IRsaCryptoStore rsaCryptoStore;
        private readonly IConnectionStores connectionStores;
        private readonly PayloadParserStringAsync unprotectedSecretsParser;
        private ValidPath? itemName;

        public SetSecretsServer(IRsaCryptoStore rsaCryptoStore, IConnectionStores connectionStores, AccessControl itemAccessControl, INamedStore<ValidPath, Permission> itemPermissionStore)
        {
            this.itemNameParser = new PayloadParserPathAsync<ValidPath>(async (path, cancellationToken) =>
            {
                await itemAccessControl.AssertServerAndItemPrivilegeAsync(RequiredPrivilege(),
                    path, itemPermissionStore, cancellationToken);
                this.itemName = path;
            });
            this.rsaCryptoStore = rsaCryptoStore;
            this.connectionStores = connectionStores;
            // The string parser depends on itemName, so it must run after the path parser. The
            // order in GetPayloadParsers ensures this.
            this.unprotectedSecretsParser = new PayloadParserStringAsync(this.WriteSecretsAsync);
        }

        public string ExchangeName()
        {
            return "set-connection-secrets";
        }

        public Privilege RequiredPrivilege()
        {
            return Privilege.READ | Privilege.CONFIGURE;
        }

        private async Task WriteSecretsAsync(string json, CancellationToken cancellationToken)
        {
            // Throws when the secrets arrive without an accepted item path, for example after the
            // privilege check in the path parser failed.
            ValidPath path = this.itemName ?? throw new InvalidOperationException();
            UnprotectedSecrets raw = JsonReader.FromJson<UnprotectedSecrets>(json);
            await this.connectionStores.WriteSecretsAsync(path, raw, cancellationToken);
        }

        public IEnumerable<PayloadParser> GetPayloadParsers()
        {
            // The path comes first so that the privilege check has passed before any secrets are
            // parsed and written.
            yield return this.itemNameParser;
            yield return this.unprotectedSecretsParser;
        }

        public Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken) where TIo : Wellano.Io.IWrite
        {
            return Task.CompletedTask;
        }
    }
}
