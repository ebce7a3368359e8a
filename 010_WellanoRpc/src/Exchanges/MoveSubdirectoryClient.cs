/*
 * Client half of the move-subdirectory exchange. It writes the source path and then the target
 * path, and the server reads them in that same order into its item and target fields. The caller
 * chooses the exchange name, and no parsers are returned because no reply is expected.
 */
using Wellano.Persistence.Core;

namespace Wellano.Rpc.Exchanges
{
    public class MoveSubdirectoryClient : IExchange
    {
        private readonly string exchangeName;
        private readonly ValidPath source;
        private readonly ValidPath target;

        public MoveSubdirectoryClient(string exchangeName, ValidPath source, ValidPath target)
        {
            this.exchangeName = exchangeName;
            this.source = source;
            this.target = target;
        }

        public string ExchangeName()
        {
            return this.exchangeName;
        }

        public async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken) where TIo : Wellano.Io.IWrite
        {
            await writer.WritePathAsync(this.source, cancellationToken);
            await writer.WritePathAsync(this.target, cancellationToken);
        }

        public IEnumerable<Rpc.Payload.PayloadParser> GetPayloadParsers()
        {
            yield break;
        }
    }
}
