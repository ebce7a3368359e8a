/*
 * Client side of the stop-transaction exchange. It sends no data of its own and passes the single
 * string it gets back to the statusInfo callback.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Wellano.Io;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc.Exchanges
{
    public class StopTransactionClient : IExchange
    {
        private readonly string exchangeName;
        private readonly Payload.PayloadParser statusInfoParser;

        public StopTransactionClient(string exchangeName, Action<string> statusInfo)
        {
            this.exchangeName = exchangeName;
            statusInfoParser = new PayloadParserString(statusInfo);
        }
        public string ExchangeName() => exchangeName;

        /// <summary>
        /// Completes at once because no data units are written for this exchange; only the status
        /// reply is parsed.
        /// </summary>
        public Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken) where TIo : IWrite => Task.CompletedTask;

        public IEnumerable<Payload.PayloadParser> GetPayloadParsers()
        {
            yield return statusInfoParser;
        }
    }
}
