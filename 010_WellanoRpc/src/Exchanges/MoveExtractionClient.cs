/*
 * Client half of the move-extraction exchange. It writes the source path and then the target path,
 * and the server reads them with two parsers in that same order. The exchange name is fixed in
 * this class rather than passed in, and no reply is parsed.
 */
using Wellano.Persistence.Core;

namespace Wellano.Rpc.Exchanges
{
    public class MoveExtractionClient : IExchange
    {
        private readonly ValidPath source;
        private readonly ValidPath target;

        public string ExchangeName()
        {
            return "move-extraction";
        }

        public MoveExtractionClient(ValidPath source, ValidPath target)
        {
            this.source = source;
            this.target = target;
        }

        public async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken) where TIo : Wellano.Io.IWrite
        {
            await writer.WritePathAsync(source, cancellationToken);
            await writer.WritePathAsync(target, cancellationToken);
        }

        public IEnumerable<Rpc.Payload.PayloadParser> GetPayloadParsers()
        {
            yield break;
        }
    }
}
