using Wellano.Persistence;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Authentication;
using Wellano.Persistence.Core;
using Wellano.Persistence.Stores;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc.Exchanges
{
    /// <summary>
    /// Creates a user or sets a password. Both happen while parsing, so WriteToOutputAsync has
    /// nothing to write.
    /// </summary>
    public sealed class SetUserServer : IServerExchange
    {
        private readonly string exchangeName;
        private readonly PayloadParser itemNameParser;
        private ValidPath? itemName;
        private readonly PayloadParserStringAsync passwordParser;

        public SetUserServer(INamedStore<ValidPath, UserCredentials> credentialStore, AccessControl accessControl, bool isNew)
        {
            // For all user related calls, a user needs to have Admin rights on the exchange control plan
            // in the server configuration in order to execute.
            // Additionally, a user can change their own password, if the exchange item and user item match.
            // To this end, a virtual Permission store is mocked to make the the exchange control plan also a permission
            // for the matching user name in the server configuration.
            VirtualUserPasswordPermissionStore passwordPermissions = new VirtualUserPasswordPermissionStore(isNew);

            // The name is checked against the virtual store first; on refusal itemName stays
            // unset.
            this.itemNameParser = new PayloadParserPathAsync<ValidPath>(async (path, cancellationToken) =>
            {
                await accessControl.AssertServerAndItemPrivilegeAsync(
                    RequiredPrivilege(), path, passwordPermissions, cancellationToken);
                this.itemName = path;
            });
            // Must match the name SetUserClient picks for the same isNew.
            this.exchangeName = isNew ? "create-user" : "set-password";
            this.passwordParser = new PayloadParserStringAsync((password, cancellation) =>
            {
                // Null means the password arrived without an accepted user name before it.
                ValidPath nn = itemName ?? throw new InvalidOperationException();
                return isNew
                    ? CustomAuthentication.AddUserAsync(credentialStore, nn, password, cancellation)
                    : CustomAuthentication.UpdatePasswordAsync(credentialStore, nn, password, cancellation);
            });
        }

        public string ExchangeName()
        {
            return this.exchangeName;
        }

        public Privilege RequiredPrivilege()
        {
            // Only READ is asked of the server and item here. The virtual store decides which user
            // may hold it on a given name.
            return Privilege.READ;
        }

        public IEnumerable<PayloadParser> GetPayloadParsers()
        {
            yield return this.itemNameParser;
            yield return this.passwordParser;
        }

        public Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken) where TIo : Wellano.Io.IWrite
        {
            return Task.CompletedTask;
        }
    }
}
