/*
 * Client half of the delete-subdirectory exchange. It sends the single path passed as baseDir,
 * which names the directory the server should delete, and it parses no reply. The caller supplies
 * the exchange name, which has to match the server side.
 */
using Wellano.Persistence.Core;

namespace Wellano.Rpc.Exchanges
{
    public class DeleteSubdirectoryClient : IExchange
    {
        private readonly string exchangeName;
        private readonly ValidPath baseDir;

        public DeleteSubdirectoryClient(string exchangeName, ValidPath baseDir)
        {
            this.exchangeName = exchangeName;
            this.baseDir = baseDir;
        }

        public string ExchangeName()
        {
            return this.exchangeName;
        }

        public Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken) where TIo : Wellano.Io.IWrite
        {
            return writer.WritePathAsync(this.baseDir, cancellationToken).AsTask();
        }

        public IEnumerable<Rpc.Payload.PayloadParser> GetPayloadParsers()
        {
            yield break;
        }
    }
}
