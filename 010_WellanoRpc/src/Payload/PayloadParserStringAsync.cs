/*
 * Parser that collects a unit into a string through PayloadParserString. On the last chunk it
 * starts parseAsync with that string and returns its task; earlier chunks return null.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Wellano.Rpc.Payload
{
    internal class PayloadParserStringAsync : PayloadParser
    {
        private readonly Func<string, CancellationToken, Task> parseAsync;
        private readonly PayloadParserString payloadParserString;
        private string? payload;

        internal PayloadParserStringAsync(Func<string, CancellationToken, Task> parseAsync)
        {
            this.parseAsync = parseAsync;
            payloadParserString = new PayloadParserString(s => this.payload = s);
        }

        public override Task Parse(ReadOnlyMemory<byte> chunk, bool isComplete, CancellationToken cancellationToken)
        {
            // The inner parser's callback sets payload synchronously, so the string is ready
            // before parseAsync reads it.
            payloadParserString.Parse(chunk, isComplete);
            if (!isComplete)
            {
                return null;
            }
            return parseAsync(payload!, cancellationToken);
        }
    }
}
