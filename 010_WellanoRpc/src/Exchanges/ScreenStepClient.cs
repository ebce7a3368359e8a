/*
 * Client side of an exchange that sends the action string and then the response JSON string, in
 * that order. The single string payload that comes back is passed to the processStep callback. The
 * exchange name is returned as given.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Wellano.Io;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc.Exchanges
{
    public class ScreenStepClient : IExchange
    {
        private readonly string exchangeName;
        private readonly Payload.PayloadParser responseJsonParser;
        private readonly string action;
        private readonly string responseJson;


        public ScreenStepClient(string exchangeName, string action, string responseJson, Action<string> processStep)
        {
            this.exchangeName = exchangeName;
            this.action = action;
            this.responseJson = responseJson;
            // The callback receives the decoded text only after the last chunk of the payload unit
            // has arrived, not chunk by chunk.
            responseJsonParser = new PayloadParserString(processStep);
        }

        public string ExchangeName() => exchangeName;

        public async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken) where TIo : IWrite
        {
            await writer.WriteStringAsync(action, cancellationToken);
            await writer.WriteStringAsync(responseJson, cancellationToken);
        }

        public IEnumerable<Payload.PayloadParser> GetPayloadParsers()
        {
            yield return responseJsonParser;
        }
    }
}
