/*
 * Server side of the start-transaction exchange. Three payload parsers read, in order, a source
 * name, a transaction code and a diagnostic flag, and store them in fields. Parsing the source
 * name also records its store path and loads any saved password. StartAsync then builds a command
 * line from those fields, spawns a worker process and feeds it the password on standard input. All
 * parsers must have run before StartAsync is called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

using Wellano.Connections;
using Wellano.Io;
using Wellano.Logging;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.Secrets;
using Wellano.Persistence.Stores;
using Wellano.Rpc.Payload;
using Wellano.Server.Common;

namespace Wellano.Rpc.Exchanges
{
    public class StartTransactionServer : IServerExchange
    {
        private readonly string exchangeName;
        private readonly PayloadParserPathAsync<ValidPath> sourceNameParser;
        private readonly PayloadParserString transactionCodeParser;
        private readonly PayloadParserString diagnosticOutputParser;

        private readonly IConnectionStores connectionStores;
        private readonly ConnectionDefinitionStore sourceStore;

        /// <summary>
        /// Per-request state written by the parsers and read by StartAsync.
        /// </summary>
        private string? sourcePath;
        private string? transactionCode;
        private bool enableDiagnosticOutput;
        private string? password;

        public StartTransactionServer(
            string exchangeName,
            ConnectionDefinitionStore sourceStore,
            IConnectionStores connectionStores)
        {
            this.exchangeName = exchangeName;
            this.connectionStores = connectionStores;
            this.sourceStore = sourceStore;

            sourceNameParser = new PayloadParserPathAsync<ValidPath>(async (n, token) => await LoadSourceAsync(n, token));
            transactionCodeParser = new PayloadParserString(s => transactionCode = s);
            // An unparseable flag leaves enableDiagnosticOutput false, because TryParse writes
            // false when it fails.
            diagnosticOutputParser = new PayloadParserString(s => bool.TryParse(s, out enableDiagnosticOutput));
        }

        public string ExchangeName() => exchangeName;

        public Privilege RequiredPrivilege() => Privilege.Read | Privilege.ImpersonateAndRead;

        private async Task LoadSourceAsync(ValidPath sourceName, CancellationToken cancellationToken)
        {
            // The path is recorded before loading, so StartAsync can still run when no stored
            // connection data exists for the source.
            sourcePath = sourceStore.PathMapping.ToPath(sourceName);
            // If the connection file is missing, password stays null, and StartAsync then sends an
            // empty string.
            try
            {
                var locals = await connectionStores.LoadAsync(sourceName, cancellationToken);
                var secrets = await connectionStores.ReadSecretsAsync(sourceName, locals, cancellationToken);
                password = secrets.Password;
            }
            catch (FileNotFoundException) { /* user expected to set these */ }
        }


        internal async Task<PassThroughState> StartAsync<TIo>(ILog logger, TIo io, CancellationToken cancellationToken) where TIo : IWrite
        {
            // sourcePath stays null until the source-name parser has finished its unit, so an
            // earlier call throws.
            if (sourcePath == null)
            {
                throw new InvalidOperationException();
            }

            // transactionCode may still be null here; QuoteArgument turns that into an empty
            // quoted argument.
            var sb = new StringBuilder($"--sap-source-path {QuoteArgument(sourcePath)} --transaction-code {QuoteArgument(transactionCode)}");
            if (enableDiagnosticOutput)
            {
                sb.Append(" --diagnostic");
            }

            var state = PassThroughState.SpawnWorker(logger, "wellano-server-transaction-design-worker.exe", sb.ToString(), io, cancellationToken);
            try
            {
                // The password goes through standard input rather than the command line. If that
                // write fails, the worker is stopped before the exception is rethrown.
                await state.Process.WriteNullTerminatedStringToStandardInputAsync(password ?? string.Empty, cancellationToken);
            }
            catch (Exception)
            {
                await state.Process.StopAsync();
                throw;
            }
            return state;
        }

        private static string QuoteArgument(string? value)
        {
            // Each run of backslashes before a quote is doubled and the quote itself is escaped. A
            // trailing backslash run is doubled so it cannot escape the closing quote. For
            // example, a\"b becomes "a\\\"b".
            var escaped = Regex.Replace(value ?? string.Empty, @"(\\*)""", @"$1$1\""");
            escaped = Regex.Replace(escaped, @"(\\+)$", "$1$1");
            return "\"" + escaped + "\"";
        }


        /// <summary>
        /// The exchange itself writes nothing back.
        /// </summary>
        public Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken) where TIo : IWrite => Task.CompletedTask;

        public IEnumerable<PayloadParser> GetPayloadParsers()
        {
            yield return sourceNameParser;
            yield return transactionCodeParser;
            yield return diagnosticOutputParser;
        }
    }
}
