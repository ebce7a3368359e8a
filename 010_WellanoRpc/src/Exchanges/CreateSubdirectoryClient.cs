/*
 * Client half of the create-subdirectory exchange. It sends one path, the directory name given to
 * the constructor, and expects no reply payload, so it returns no parsers. The caller supplies the
 * exchange name, and it has to match the name the server side uses.
 */
using Wellano.Persistence.Core;

namespace Wellano.Rpc.Exchanges
{
    public class CreateSubdirectoryClient : IExchange
    {
        private readonly string exchangeName;
        private readonly ValidPath directory;

        public CreateSubdirectoryClient(string exchangeName, ValidPath dirName)
        {
            this.exchangeName = exchangeName;
            this.directory = dirName;
        }

        public string ExchangeName()
        {
            return this.exchangeName;
        }

        public Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken) where TIo : Wellano.Io.IWrite
        {
            return writer.WritePathAsync(this.directory, cancellationToken).AsTask();
        }

        public IEnumerable<Rpc.Payload.PayloadParser> GetPayloadParsers()
        {
            yield break;
        }
    }
}
