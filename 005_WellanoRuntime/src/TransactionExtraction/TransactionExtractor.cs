/*
 * Runs an external worker executable to extract transaction data and forwards its output to the
 * caller. The command line carries the quoted source and extraction paths, plus a diagnostic flag
 * when requested. The password and the raw parameter JSON are then written to the worker's stdin.
 * The worker replies with a one-byte status, and its remaining stdout and stderr are read to the
 * end. A zero exit code with a zero status streams stdout to the caller's writer in chunks; a
 * nonzero status throws with stdout, and a nonzero exit code throws with stderr.
 */
using System.Text;

using Wellano.Server.Common;

using Wellano.Common.Encoding;
using Wellano.Logging;
using Wellano.Net;
using Wellano.Persistence.Secrets;
using Wellano.Runtime.RunParameters;

namespace Wellano.Runtime.TransactionExtraction;

public sealed class TransactionExtractor
{
    private readonly ParameterContext parameterContext;
    private readonly string sourcePath;
    private readonly UnprotectedSecrets secrets;
    private readonly string extractionPath;
    private readonly Encoding encoding = Utf8NoPreamble.Instance;

    public TransactionExtractor(in TransactionInput input, in ParameterContext pc)
    {
        this.sourcePath = input.SourcePath;
        this.secrets = input.Secrets;
        this.extractionPath = input.ExtractionPath;

        this.parameterContext = pc;
    }

    public async Task RunAsync(Func<CancellationToken, Task<WriteAsync>> signalDataAvailable, RunLogger runLogger, CancellationToken cancellationToken)
    {
        LogWithSource log = runLogger.WithSource("TransactionExtractor");

        string parameters = $"--sap-source-path {QuoteArgument(sourcePath)} --extraction-path {QuoteArgument(extractionPath)}";

        if (parameterContext.IsDiagnostic)
        {
            parameters += " --diagnostic";
        }

        string paramsRaw = parameterContext.ParameterProcessor?.GetRawJson() ?? "{}";

        // Starts at 1, so if the worker closes stdout before sending a status byte, a zero exit
        // code is still treated as a failure.
        byte statusCode = 1;
        string? stdErrOutput = string.Empty;
        string? stdOutOutput = string.Empty;

        int result = await ProcessAsync.RunAsync(runLogger, "wellano-server-transaction-run-worker.exe", parameters, true, true, true, async (processInfo, token) =>
        {
            Stream stdin = processInfo.StandardInput;
            Stream stdout = processInfo.StandardOutput;
            Stream stderr = processInfo.StandardError;

            // write parameters to standard in
            await WriteValue(secrets.Password ?? string.Empty);
            await WriteValue(paramsRaw);

            // read result message
            {
                byte[] buffer = new byte[1];

                var result = await stdout.ReadAsync(buffer, 0, buffer.Length, token);

                // A read of zero bytes means stdout ended early, so the callback returns without
                // draining the output and statusCode stays at 1.
                if (result != 1)
                {
                    return;
                }

                statusCode = buffer[0];
            }

            // Both pipes are drained at the same time so that neither fills up and blocks the
            // worker while the other is being read.
            await Task.WhenAll(ReadStdErr(), ReadStdOut());

            log.Debug($"Transaction worker finished.");

            async Task WriteValue(string value)
            {
                byte[] bytes = encoding.GetBytes(value);

                await stdin.WriteAsync(bytes, 0, bytes.Length, token);
                // A single zero byte after each value marks where that value ends.
                await stdin.WriteAsync(new byte[1], 0, 1, token);
                await stdin.FlushAsync(token);
            }

            async Task ReadStdOut()
            {
                using StreamReader stdoutReader = new StreamReader(stdout, encoding);

                stdOutOutput = await stdoutReader.ReadToEndAsync();
            }

            async Task ReadStdErr()
            {
                using StreamReader stderrReader = new StreamReader(stderr, encoding);

                stdErrOutput = await stderrReader.ReadToEndAsync();
            }
        }, cancellationToken);

        // result is the worker's exit code, checked here before the status byte it wrote.
        if (result == 0)
        {
            log.Inform($"Transaction worker process completed successfully");

            if (statusCode != 0)
            {
                throw new ExtractorHandledErrorException(stdOutOutput);
            }

            // The caller's writer is requested only after both the exit code and the status byte
            // show success.
            WriteAsync chunkAsync = await signalDataAvailable(cancellationToken);

            await TransactionResultHelper.WriteToDestinationChunked(encoding, stdOutOutput, chunkAsync, cancellationToken);
        }
        else
        {
            log.Err($"Transaction worker process exited with error: ({result}): {stdErrOutput}");

            throw new ExternalExtractorException(result, stdErrOutput);
        }
    }

    /// <summary>
    /// Wraps a value in double quotes and escapes it so a command-line parser reads it back
    /// unchanged: a\"b becomes "a\\\"b" and C:\dir\ becomes "C:\dir\\"; null becomes "".
    /// </summary>
    private static string QuoteArgument(string? value)
    {
        StringBuilder builder = new StringBuilder("\"");
        int backslashes = 0;

        foreach (char c in value ?? string.Empty)
        {
            // Backslashes are counted rather than written, because how many to emit depends on the
            // character that follows them.
            if (c == '\\')
            {
                backslashes++;
                continue;
            }

            if (c == '"')
            {
                builder.Append('\\', backslashes * 2 + 1).Append('"');
            }
            else
            {
                builder.Append('\\', backslashes).Append(c);
            }

            backslashes = 0;
        }

        // Trailing backslashes are doubled so the closing quote is not read as escaped.
        builder.Append('\\', backslashes * 2).Append('"');

        return builder.ToString();
    }
}
