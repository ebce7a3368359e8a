/*
 * Background receive loop for the client. Started from the constructor, it asks the payload
 * processor whether it needs more bytes, reads chunks of up to 64 KiB from the channel and feeds
 * them in. When a message completes, it sets the current completion source, which the client
 * awaits. EnterWait must be called before each request to replace that source, and
 * WaitNextCompletedMessageAsync then waits on it with a timeout. Parser and other errors fail the
 * waiting request, while protocol violations only reset the processor; the loop runs until the
 * token is cancelled or the stream ends.
 */
namespace Wellano.Rpc;

using System.Net;
using Wellano.Io;
using Wellano.Rpc.Error;

public class ValbetiaRpcClientReader<TIo>
    where TIo : IRead
{
    private const int MaxReadCount = 64 * 1024;
    private readonly ClientPayloadProcessor payloadProcessor;
    private readonly TIo io;
    private readonly Memory<byte> readBuffer = new Memory<byte>(new byte[MaxReadCount]);
    private Task receiveTask;
    private TaskCompletionSource<bool> responseReceived;

    public ValbetiaRpcClientReader(TIo io, ClientPayloadProcessor processor, CancellationToken cancellationToken)
    {
        this.payloadProcessor = processor;
        this.io = io;
        receiveTask = ReceiveAndParseAsync(cancellationToken);
        responseReceived = new TaskCompletionSource<bool>();
        // On cancellation a new source is created and cancelled, so waiting on it fails with a
        // cancellation instead of running into the timeout.
        cancellationToken.Register(() =>
        {
            responseReceived = new TaskCompletionSource<bool>();
            responseReceived.TrySetCanceled(cancellationToken);
        });
    }

    public void EnterWait()
    {
        responseReceived = new TaskCompletionSource<bool>();
    }

    public async Task WaitNextCompletedMessageAsync(int millisecondsTimeout, CancellationToken cancellationToken)
    {
        // If the reply has already completed, the delay is skipped. Otherwise the wait ends with
        // TimeoutException after millisecondsTimeout, e.g. 60000 ms with the client's default. A
        // cancelled token ends the delay early, and that also reports as a timeout.
        if (!responseReceived.Task.IsCompleted)
        {
            var timeoutTask = Task.Delay(millisecondsTimeout, cancellationToken);
            var actualTask = await Task.WhenAny(responseReceived.Task, timeoutTask)
                .ConfigureAwait(continueOnCapturedContext: false);
            if (timeoutTask == actualTask)
            {
                throw new TimeoutException();
            }
        }

        // Awaiting the field again rethrows any fault or cancellation the receive loop set on it.
        await responseReceived.Task;
    }
    private async Task ReceiveAndParseAsync(CancellationToken cancellationToken)
    {
        while (!cancellationToken.IsCancellationRequested)
        {
            try
            {
                PayloadProcessorState state;
                while ((state = payloadProcessor.Process(cancellationToken)) ==
                       PayloadProcessorState.WantMoreData)
                {
                    var numberOfBytesRead = await io.ReadAsync(readBuffer, cancellationToken);
                    // Zero bytes means the peer closed the stream; the waiting exchange is failed
                    // and the receive loop ends.
                    if (numberOfBytesRead <= 0)
                    {
                        responseReceived.TrySetException(new ProtocolViolationException("unexpected end of stream"));
                        return;
                    }

                    Console.Error.WriteLine($"client -- Received {numberOfBytesRead} bytes");
                    payloadProcessor.Feed(readBuffer.Slice(0, numberOfBytesRead));
                }

                switch (state)
                {
                    case PayloadProcessorState.AsyncPending:
                    case PayloadProcessorState.AsyncPendingMessageCompleted:
                        // Async parser work finishes before the message is reported complete, so,
                        // for example, a client's Result is already set when the waiting caller
                        // resumes.
                        await payloadProcessor.CompleteProcessingAsync();
                        if (state != PayloadProcessorState.AsyncPendingMessageCompleted)
                        {
                            break;
                        }

                        goto case PayloadProcessorState.MessageCompleted;
                    case PayloadProcessorState.MessageCompleted:
                        responseReceived.TrySetResult(true);
                        Console.Error.WriteLine("client -- exchange complete");
                        break;
                    default:
                        throw new NotImplementedException(state.ToString());
                }
            }
            catch (RpcRequestException parserException)
            {
                responseReceived.TrySetException(parserException);
            }
            catch (ProtocolViolationException)
            {
                payloadProcessor.Recover();
            }
            catch (Exception e)
            {
                responseReceived.TrySetException(e);
                payloadProcessor.Recover();
                Console.Error.WriteLine(e.ToString());
            }
        }
    }
}
