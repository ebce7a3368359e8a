/*
 * Client side of the start-transaction exchange. It writes the source name and then the
 * transaction code as two strings, and hands the one string payload returned to processStatus.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Wellano.Io;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc.Exchanges
{
    public class StartTransactionClient : IExchange
    {
        private readonly string exchangeName;
        private readonly Payload.PayloadParser statusInfoParser;
        private readonly string sourceName;
        private readonly string transactionCode;

        public StartTransactionClient(string exchangeName, string sourceName, string transactionCode, Action<string> processStatus)
        {
            this.exchangeName = exchangeName;
            this.sourceName = sourceName;
            this.transactionCode = transactionCode;
            // The reassembled status text reaches processStatus only once its unit is complete.
            statusInfoParser = new PayloadParserString(processStatus);
        }

        public string ExchangeName() => exchangeName;

        public async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken) where TIo : IWrite
        {
            // The order matters, because StartTransactionServer's parsers read the source name
            // first and the transaction code second.
            await writer.WriteStringAsync(sourceName, cancellationToken);
            await writer.WriteStringAsync(transactionCode, cancellationToken);
        }

        public IEnumerable<Payload.PayloadParser> GetPayloadParsers()
        {
            yield return statusInfoParser;
        }
    }
}
