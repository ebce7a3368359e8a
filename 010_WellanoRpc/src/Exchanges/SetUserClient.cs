/*
 * Client for creating a user or changing a password. isNew selects the exchange name, and the
 * payload is the user name as a path followed by the password as a string. No reply is parsed.
 */
using Wellano.Persistence.Core;

namespace Wellano.Rpc.Exchanges
{
    public class SetUserClient : IExchange
    {
        private readonly string exchangeName;
        private readonly ValidPath name;
        private readonly string password;

        public SetUserClient(bool isNew, string userName, string password)
        {
            this.exchangeName = isNew ? "create-user" : "set-password";
            // The name travels as a path because the server authorizes against that path and
            // compares its item name with the user names in the permission entry.
            this.name = ValidPath.FromRawName(userName);
            this.password = password;
        }

        public string ExchangeName()
        {
            return this.exchangeName;
        }

        public async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken) where TIo : Wellano.Io.IWrite
        {
            await writer.WritePathAsync(name, cancellationToken);
            await writer.WriteStringAsync(password, cancellationToken);
        }

        public IEnumerable<Rpc.Payload.PayloadParser> GetPayloadParsers()
        {
            yield break;
        }
    }
}
