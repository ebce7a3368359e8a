/*
 * Client end of the RPC channel. The constructor starts a reader that keeps parsing incoming data
 * in the background. ExchangeAsync sends one request at a time under a semaphore, then waits for
 * the reader to signal that the reply is complete. While a request is in flight, reply units reach
 * the current exchange's parsers through ProcessUnits, and notifications go to the callback given
 * at creation. Once the receive token passed at start is cancelled, the connection counts as
 * offline and no new exchange is sent.
 */
using System.Net;
using Wellano.Io;
using Wellano.Logging;
using Wellano.Rpc.Error;
using Wellano.Rpc.Exchanges;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc;

public sealed class ValbetiaRpcClient<TIo> : IDisposable
    where TIo : IChannel
{
    private readonly ILog logger;
    private readonly TIo io;
    private readonly Func<string /*notification*/, CancellationToken, Task> processNotification;
    /// <summary>
    /// Holds only the latest notification task; each incoming notification replaces it.
    /// </summary>
    private Task notificationTask = Task.CompletedTask;
    private readonly SemaphoreSlim exchangeLock = new SemaphoreSlim(1, 1);
    /// <summary>
    /// Non-null only between taking the lock in ExchangeAsync and its finally block; ProcessUnits
    /// reads it from the reader loop.
    /// </summary>
    private IExchange? currentExchange;
    private CancellationToken clientCancellationToken;
    
    private readonly ValbetiaRpcClientReader<TIo> reader;
    
    public int ReadTimeout { get; set; }

    private ValbetiaRpcClient(
        ILog logger,
        TIo channel,
        Func<string /*notification*/, CancellationToken, Task> processNotification,
        int readTimeout,
        CancellationToken receiveCancellationToken)
    {
        clientCancellationToken = receiveCancellationToken;
        this.logger = logger;
        this.io = channel;
        this.processNotification = processNotification;
        this.ReadTimeout = readTimeout;
        var payloadProcessor = new ClientPayloadProcessor(ProcessUnits, QueueNotification);
        
        reader = new ValbetiaRpcClientReader<TIo>(channel, payloadProcessor, receiveCancellationToken);
    }
    
    /// <summary>
    /// Because this is an iterator, the null check runs when the reader starts enumerating, not at
    /// the call. A reply with no pending request then surfaces as a ProtocolViolationException,
    /// which the reader handles by resetting the processor.
    /// </summary>
    private IEnumerable<PayloadParser> ProcessUnits()
    {
        if (currentExchange == null)
        {
            throw new ProtocolViolationException("response without request");
        }

        foreach (var parser in currentExchange.GetPayloadParsers())
        {
            yield return parser;
        }
    }
    
    public static ValbetiaRpcClient<TIo> StartReceivingNotifications(
        ILog logger,
        TIo channel,
        Func<string /*notification*/, CancellationToken, Task> processNotification,
        CancellationToken cancellationToken)
    {
        // Default read timeout of 60 * 1000 ms, which allows one minute per reply.
        return StartReceivingNotifications(logger, channel, processNotification, 60 * 1000, cancellationToken);
    }

    public static ValbetiaRpcClient<TIo> StartReceivingNotifications(
        ILog logger,
        TIo channel,
        Func<string /*notification*/, CancellationToken, Task> processNotification,
        int readTimeout,
        CancellationToken cancellationToken)
    {
        return new ValbetiaRpcClient<TIo>(logger, channel, processNotification, readTimeout, cancellationToken);
    }
    
    private void QueueNotification(string content)
    {
        // CancellationToken.None lets a notification's handler run even after the client's token
        // has been cancelled.
        notificationTask = processNotification.Invoke(content, CancellationToken.None);
    }

    public async Task ExchangeAsync(IExchange exchange, CancellationToken cancellationToken)
    {
        if (clientCancellationToken.IsCancellationRequested)
        {
            throw new InvalidOperationException("The connection is offline.");
        }

        Console.Error.WriteLine($"client -- exchange '{exchange.ExchangeName()}'");
        await exchangeLock.WaitAsync(cancellationToken);        // share channel between cool-down and regular run
        // The token is checked again after the lock because this caller may have waited while the
        // connection went offline.
        if (clientCancellationToken.IsCancellationRequested)
        {
            // check again if not queued
            exchangeLock.Release();
            throw new InvalidOperationException("The connection is offline.");
        }
        currentExchange = exchange;
        try
        {
            // A fresh completion source is armed before anything is sent, so a fast reply
            // completes the source this exchange will wait on rather than one that is then
            // replaced.
            reader.EnterWait();
            var bufferedIo = io.Buffered();
            var writer = new RpcUnitWriter<BufferedWriter<TIo>>(bufferedIo);
            await writer.WriteStringAsync(currentExchange.ExchangeName(), clientCancellationToken);
            await currentExchange.WriteToOutputAsync(writer, cancellationToken);
            await writer.CloseAsync(cancellationToken);
            await bufferedIo.FlushAsync(cancellationToken);
            if (clientCancellationToken.IsCancellationRequested)
            {
                throw new InvalidOperationException("The connection is offline.");
            }
            // start cool-down phase
            await reader.WaitNextCompletedMessageAsync(ReadTimeout, cancellationToken).ConfigureAwait(false);
        }
        finally
        {
            currentExchange = null;
            exchangeLock.Release();
        }
    }

    public void Dispose()
    {
        exchangeLock.Dispose();
    }
}
