/*
 * Server end of the RPC channel. ProcessExchangesAsync reads from the stream and feeds the bytes
 * to the payload processor. The first unit of each request names the exchange, the exchange's own
 * parsers read the rest, and on message completion the server writes that exchange's response.
 * Responses, error replies and notifications share the stream under one write lock. A
 * StartTransactionServer exchange instead starts a worker process and puts the server into
 * pass-through mode, where incoming bytes go to the worker's standard input until it exits and the
 * response is sent. The loop returns after handling "hasta-luego".
 */
using System.Net;
using Wellano.Io;
using Wellano.Logging;
using Wellano.Persistence.AccessControl;
using Wellano.Rpc.Error;
using Wellano.Rpc.Exchanges;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc;

public sealed class ValbetiaRpcServer : IDisposable
{
    private readonly ILog logger;
    private readonly AccessControl accessControl;
    private readonly PayloadProcessor payloadProcessor;

    /// <summary>
    /// Built once from the factory; the first entry with an ordinally equal name is used, so a
    /// later duplicate is never chosen.
    /// </summary>
    private readonly IServerExchange[] supportedExchanges;
    private readonly Generator generator = new Generator();
    private readonly ChunkGenerator writeBuffer = new ChunkGenerator(64 * 1024);
    /// <summary>
    /// Serializes responses, error replies and SendNotificationAsync so that their bytes do not
    /// interleave on the stream.
    /// </summary>
    private readonly SemaphoreSlim writeLock = new SemaphoreSlim(1, 1);

    /// <summary>
    /// Has a value while a transaction's worker process is running; the read loop tests HasValue to
    /// choose pass-through mode.
    /// </summary>
    private PassThroughState? passThroughState;
    /// <summary>
    /// Exchange of the request being parsed; cleared after its response or an error reply is
    /// written.
    /// </summary>
    private IServerExchange? exchange;
    /// <summary>
    /// Once set, the loop ends after the current response and further notifications are refused.
    /// </summary>
    private bool byeReceived;

    public ValbetiaRpcServer(ILog logger, IExchangeFactory exchangeFactory, AccessControl accessControl)
    {
        this.logger = logger;
        this.accessControl = accessControl;
        supportedExchanges = exchangeFactory.NewServer(this.accessControl).ToArray();
        payloadProcessor = new PayloadProcessor(ProcessUnits, ProcessNotification, ProcessError);
    }

    private void Log(LogLevel level, FormattableString message)
    {
        logger.Log(nameof(ValbetiaRpcServer), level, FormattableString.Invariant(message));
    }

    private Task SetExchangeAsync(string exchangeName, CancellationToken cancellationToken)
    {
        Log(LogLevel.Inf, $"Exchange '{exchangeName}'");
        foreach (var supportedExchange in supportedExchanges)
        {
            if (supportedExchange.ExchangeName().Equals(exchangeName, StringComparison.Ordinal))
            {
                // Recorded as soon as the name is matched, before the privilege check, so
                // notifications are refused from here on.
                if ("hasta-luego".Equals(supportedExchange.ExchangeName(), StringComparison.Ordinal))
                {
                    byeReceived = true;
                }

                exchange = supportedExchange;
                break;
            }
        }

        if (exchange == null)
        {
            throw new ProtocolViolationException($"exchange '{exchangeName}' unknown");
        }

        // Only the server-level privilege is checked here; the shown exchanges check item
        // privileges in their own parsers.
        return accessControl.AssertServerPrivilegeAsync(exchange.RequiredPrivilege(), cancellationToken);
    }

    /// <summary>
    /// As a lazy iterator, the check after the first yield runs only when the processor asks for a
    /// second parser, by which time SetExchangeAsync must have set exchange.
    /// </summary>
    private IEnumerable<PayloadParser> ProcessUnits()
    {
        yield return new PayloadParserStringAsync(SetExchangeAsync);
        if (exchange == null)
        {
            throw new InvalidOperationException();
        }

        foreach (var parser in exchange.GetPayloadParsers())
        {
            yield return parser;
        }
    }

    private void ProcessNotification(string notification)
    {
        Log(LogLevel.Inf, $"Notification '{notification}'");
    }
    
    private void ProcessError(string errorInfo)
    {
        Log(LogLevel.Wrn, $"{errorInfo}");
    }

    public async Task SendNotificationAsync<TIo>(TIo io, string payload, CancellationToken cancellationToken)
        where TIo : IWrite
    {
        Log(LogLevel.Inf, $"Sending notification '{payload}'");
        var notificationChunks = generator.MakeNotification(payload);
        await writeLock.WaitAsync(cancellationToken);
        try
        {
            if (byeReceived)
            {
                // avoid more than one notification send queued when 'bye' was received
                throw new InvalidOperationException("client already requested disconnect");
            }

            foreach (var chunk in notificationChunks)
            {
                // Each chunk goes through the shared writeBuffer of 64 * 1024 bytes, and whatever
                // it returns is written immediately.
                var splitChunks = writeBuffer.SplitOrCollect(chunk);
                foreach (var splitChunk in splitChunks)
                {
                    Log(LogLevel.Dbg, $"Sending {splitChunk.Length} bytes");
                    await io.WriteAsync(splitChunk, cancellationToken);
                }
            }

            // Flushed while the lock is still held, so no leftover bytes stay in the buffer shared
            // with error replies.
            var remainingData = writeBuffer.Flush();
            if (0 < remainingData.Length)
            {
                Log(LogLevel.Dbg, $"Sending {remainingData.Length} bytes");
                await io.WriteAsync(remainingData, cancellationToken);
            }
        }
        finally
        {
            writeLock.Release();
        }
    }

    private async Task SendResponseAsync<TIo>(TIo io, CancellationToken cancellationToken)
        where TIo : IWrite, IFlush
    {
        await writeLock.WaitAsync(cancellationToken);
        try
        {
            var writer = new RpcUnitWriter<TIo>(io);
            await exchange!.WriteToOutputAsync(writer, cancellationToken);
            await writer.CloseAsync(cancellationToken);
            await io.FlushAsync(cancellationToken);
        }
        finally
        {
            writeLock.Release();
        }

        // Cleared after the lock is released, so the next request has to name its exchange again.
        exchange = null;
    }

    private async Task HandlePayloadParserErrorAsync<TIo>(
        Exception exception,
        TIo io,
        CancellationToken cancellationToken)
        where TIo : IWrite
    {
        Log(
            LogLevel.Wrn,
            $"Payload parser error: {exception.ToString()}");
        // Cleared first, so that when the failed request's message completes, the MessageCompleted
        // branch sends no response for it.
        exchange = null;
        var errorChunks = generator.MakeUnitError(exception.AsErrorInfo().ToJson());
        await writeLock.WaitAsync(cancellationToken);
        try
        {
            foreach (var chunk in errorChunks)
            {
                var splitChunks = writeBuffer.SplitOrCollect(chunk);
                foreach (var splitChunk in splitChunks)
                {
                    await io.WriteAsync(splitChunk, cancellationToken);
                }
            }

            var remainingData = writeBuffer.Flush();
            if (0 < remainingData.Length)
            {
                await io.WriteAsync(remainingData, cancellationToken);
            }
        }
        finally
        {
            writeLock.Release();
        }
    }

    /// <summary>
    /// Returns (false, empty) when no worker exists. Otherwise it stops the worker, reads its
    /// stderr, then disposes and clears the state. Success is reported only for exit code 0, e.g.
    /// exit code 1 gives (false, stderr text).
    /// </summary>
    private async Task<(bool, string)> TerminatePassThroughAsync()
    {
        if (!passThroughState.HasValue)
        {
            return (false, string.Empty);
        }

        var exitCode = await passThroughState.Value.Process.StopAsync();
        var stdErrText = await passThroughState.Value.ReadStdErr();
        passThroughState?.Dispose();
        passThroughState = null;
        return (exitCode == 0, stdErrText);
    }

    private async Task WaitForPassThroughTerminationAndThrowOnFailure()
    {
        var (isSuccess, stdErrText) = await TerminatePassThroughAsync();
        if (!isSuccess)
        {
            // Nothing in ProcessExchangesAsync catches this, so a failed worker ends the exchange
            // loop with its stderr in the message.
            throw new NotSupportedException($"Cannot recover state because of worker process failure: {stdErrText}");
        }
    }

    private async Task HandlePassThroughAsync(ReadOnlyMemory<byte> data, CancellationToken cancellationToken)
    {
        if (!passThroughState.HasValue)
        {
            throw new InvalidOperationException();
        }

        var state = passThroughState.Value;
        // Bytes go only to a live worker, and a write error is logged. A worker that has already
        // exited is terminated and its result checked instead.
        if (state.Process.IsAlive)
        {
            try
            {
                await state.Process.WriteToStandardInputAsync(data, cancellationToken);
            }
            catch (Exception e)
            {
                Log(LogLevel.Err, $"{e}");
            }
        }
        else
        {
            await WaitForPassThroughTerminationAndThrowOnFailure();
        }
    }

    public async Task ProcessExchangesAsync<TIo>(TIo io, CancellationToken cancellationToken)
        where TIo : IRead, IWrite, IFlush
    {
        var readBuffer = new byte[64 * 1024];
        // buffer write header <= read buffer size (see below .. MakeDataHead(), MakeUnitError() ..) and pass-through must
        //  be flushed before
        var writeHead = io.Buffered(4096);
        Task<int>? readTask = null;
        while (true)
        {
            // The pending read survives loop passes, so when the worker exits first the same read
            // is awaited later instead of starting a second one.
            readTask ??= io.ReadAsync(readBuffer, cancellationToken).AsTask();
            if (passThroughState.HasValue)
            {
                // In pass-through, either the next read or the worker's exit wakes the loop; on
                // exit, termination is checked and the transaction's response is sent.
                var passThroughProcessTask = passThroughState.Value.Process.WaitAsync(cancellationToken);
                await Task.WhenAny(readTask, passThroughProcessTask);
                if (passThroughProcessTask.IsCompleted)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    await WaitForPassThroughTerminationAndThrowOnFailure();
                    await SendResponseAsync(writeHead, cancellationToken);
                    continue;
                }
            }

            var numberOfReadBytes = await readTask;
            readTask = null;
            // A read of 0 bytes means the peer closed the stream, which ends the loop with
            // EndOfStreamException.
            if (numberOfReadBytes <= 0)
            {
                throw new EndOfStreamException("unexpected end-of-stream");
            }

            var readData = readBuffer.AsMemory(0, numberOfReadBytes);
            if (passThroughState.HasValue)
            {
                // If the worker ended during this call, the state is cleared and the response is
                // sent. The same bytes are then parsed as the start of the next request.
                await HandlePassThroughAsync(readData, cancellationToken);
                if (passThroughState.HasValue)
                {
                    continue;
                }

                await SendResponseAsync(writeHead, cancellationToken);
            }

            payloadProcessor.Feed(readData);
            PayloadProcessorState state;
            // Keeps stepping the processor until it needs more data, so several messages from one
            // read are handled before reading again.
            while ((state = payloadProcessor.Process(cancellationToken)) !=
                   PayloadProcessorState.WantMoreData)
            {
                switch (state)
                {
                    case PayloadProcessorState.AsyncPending:
                    case PayloadProcessorState.AsyncPendingMessageCompleted:
                        try
                        {
                            await payloadProcessor.CompleteProcessingAsync();
                            if (state == PayloadProcessorState.AsyncPendingMessageCompleted)
                            {
                                goto case PayloadProcessorState.MessageCompleted;
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failed parser results in an error reply and a processor reset,
                            // while the connection stays open.
                            await HandlePayloadParserErrorAsync(ex, io, cancellationToken);
                            payloadProcessor.Recover();
                        }

                        break;
                    case PayloadProcessorState.MessageCompleted:
                        Log(LogLevel.Inf, $"Request complete");
                        if (exchange != null)
                        {
                            try
                            {
                                // A transaction gets no response here; it is sent once the worker
                                // exits.
                                if (exchange is StartTransactionServer startTransaction)
                                {
                                    passThroughState = await startTransaction.StartAsync(logger, io, cancellationToken);
                                }
                                else
                                {
                                    await SendResponseAsync(writeHead, cancellationToken);
                                }
                            }
                            catch (Exception e)
                            {
                                // Failures while starting the worker or writing the response are
                                // reported to the client as an error reply.
                                await HandlePayloadParserErrorAsync(e, io, cancellationToken);
                            }

                            // After "hasta-luego", the method returns once that response or error
                            // reply has been written.
                            if (byeReceived)
                            {
                                return;
                            }
                        }

                        break;
                    default:
                        throw new NotImplementedException();
                }
            }
        }
    }

    public void Dispose()
    {
        passThroughState?.Dispose();
        writeLock.Dispose();
    }
}
