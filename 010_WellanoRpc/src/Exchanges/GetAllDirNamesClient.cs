/*
 * Client half of listing directory names. It writes no request payload and collects every path the
 * server sends into Result.
 */
using System.Collections.Generic;
using Wellano.Persistence.Core;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc.Exchanges
{
    public class GetAllDirNamesClient : IExchange, IRpcResultClient<List<ValidPath>>
    {
        private readonly string exchangeName;
        private readonly PayloadParserPath<ValidPath> nameParser;
        /// <summary>
        /// Filled in the order the paths arrive. It is never cleared, so reusing one instance
        /// appends to the earlier results.
        /// </summary>
        public List<ValidPath> Result { get; } = new List<ValidPath>();

        public GetAllDirNamesClient(string exchangeName)
        {
            this.exchangeName = exchangeName;
            this.nameParser = new PayloadParserPath<ValidPath>(n=>this.Result.Add(n));
        }

        public string ExchangeName()
        {
            return this.exchangeName;
        }

        public Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken) where TIo : Wellano.Io.IWrite
        {
            return Task.CompletedTask;
        }

        public IEnumerable<PayloadParser> GetPayloadParsers()
        {
            // The sequence never ends and yields the same parser each time. Whoever drives the
            // parsers decides how many names are read, not this class.
            while (true)
            {
                yield return nameParser;
            }
        }
    }
}
