/*
 * Exchange that consists of its name alone. It writes no payload and registers no parsers,
 * returning a shared empty array, so neither side exchanges any data beyond the name passed to the
 * constructor.
 */
namespace Wellano.Rpc.Exchanges
{
    public sealed class EmptyExchange : IExchange
    {
        private readonly string exchangeName;

        public EmptyExchange(string exchangeName)
        {
            this.exchangeName = exchangeName;
        }

        public string ExchangeName()
        {
            return this.exchangeName;
        }

        public Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken) where TIo : Wellano.Io.IWrite
        {
            return Task.CompletedTask;
        }

        public IEnumerable<Rpc.Payload.PayloadParser> GetPayloadParsers()
        {
            return Array.Empty<Rpc.Payload.PayloadParser>();
        }
    }
}
