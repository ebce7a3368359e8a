/*
 * Runs a framed message protocol over an input and an output stream. StartAndSignalReady writes a
 * Ready byte and waits for the peer's Ack header. It then starts a background thread running
 * ReadMessagesAsync, which parses frames from input, hands each one to the IMessageHandler and
 * writes every response back. SendMessageAsync and that thread share the output under writeLock.
 * Registration, subscription and cancellation calls are passed straight to the message handler.
 * ReadSocket reads a length-prefixed socket description from input as a separate step.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Logging;
using Wellano.Net.StdioProtocol;
using Wellano.Persistence.Core;
using Wellano.SyntacticSugar;

namespace Wellano.Net.StdioProtocol;

public sealed class StdioHandler : IAsyncDisposable
{
    private readonly Stream         input;
    private readonly Stream         output;
    private readonly IMessageHandler msgHandler;
    /// <summary>
    /// Held around every write to output, so frames written from different threads do not
    /// interleave.
    /// </summary>
    private readonly object writeLock = new();
    public CancellationToken WorkerCt => this.msgHandler.Token();
    private LogWithSource Logger { get; }
    
    public StdioHandler(Stream inStream, Stream outStream, IMessageHandler msgHandler, ILog logger)
    {
        this.input = inStream;
        this.output = outStream;
        this.msgHandler = msgHandler;
        this.Logger = logger.WithSource(nameof(StdioHandler));
    }

    public Task UnregisterAsync(DateTime timestamp)
    {
        this.Logger.Debug($"Deleting registration for {timestamp.AsWebUtcString()}.");
        return this.msgHandler.UnregisterAsync(timestamp);
    }
    
    public Task<CancellationToken> TryRegisterAsync(DateTime timestamp, ValidPath name, CancellationToken currentScope)
    {
        this.Logger.Debug($"Attempting registration for {timestamp.AsWebUtcString()}.");
        return this.msgHandler.TryRegisterAsync(timestamp, name, currentScope);
    }
    
    public AckSubscription Subscribe(uint id, Action<ReadOnlyMemory<byte>> handler)
    {
        return this.msgHandler.Subscribe(id, handler);
    }
    
    public Task SendMessageAsync(StdioMessage msg, CancellationToken cancellationToken)
    {
        return this.SendMessageAsync(msg, false, cancellationToken);
    }

    public Task SendMessageAsync(StdioMessage msg, bool expectAck, CancellationToken cancellationToken)
    {
        // The data constructor caps the payload at 128 bytes, so a frame is at most 136 bytes and
        // fits here.
        Span<byte> sp = stackalloc byte[256];
        var len = msg.Serialize(sp);
        // The ack waiter is registered before the frame is written, so a quick reply cannot arrive
        // before anything waits for it.
        var ack = expectAck
            ? msgHandler.RegisterAck(msg.Id, cancellationToken)
            : Task.CompletedTask;
        lock(this.writeLock)
        {
            this.output.Write(sp[..len]);
        }
        return ack;
    }

    private void Write(ReadOnlySpan<byte> buffer)
    {
        lock(this.writeLock)
        {
            this.output.Write(buffer);
            this.output.Flush();
        }
    }
    
    public void StartCommandListener()
    {
        // Only a header is read. The Ack must carry no payload: with a nonzero length byte,
        // TryDeserialize reports MissingData and the check below throws.
        const int messageSize = StdioMessage.HeaderLen;// bytes
        Span<byte> buffer     = stackalloc byte[messageSize];

        // wait for ready signal from server
        this.input.ReadExactly(buffer);
        if(StdioMessage.TryDeserialize(buffer, out _, out var msg) != ParsingState.Success
           || msg!.Command != StdioCommand.Ack)
        {
            throw new StdioProtocolException("Expected ACK for ready signal from server. Received unexpected data.");
        }

        var listenerThread = new Thread(() =>
        {
            try
            {
                ReadMessagesAsync().Wait(CancellationToken.None);
            }
            catch (OperationCanceledException)
            {
                this.Logger.Inform($"Io handling stopped due to received cancellation command.");
            }
            catch(Exception ex)
            {
                this.Logger.Err($"Io handling failed with an error.", ex);
            }
        });

        // A background thread does not keep the process alive once the main threads end.
        listenerThread.IsBackground = true;
        listenerThread.Start();
    }

    public async Task ReadMessagesAsync()
    {
        try
        {
            // buff holds raw input and sp is the unparsed window into it. msgBuff is reused to
            // serialize each response.
            var buff    = (Memory<byte>) new byte[1024];
            var msgBuff = (Memory<byte>) new byte[1024];
            while(true)
            {
                var read = this.input.Read(buff.Span);
                if(read == 0)
                {
                    this.Logger.Inform($"The remote party closed the channel.");
                    return;
                }

                ReadOnlyMemory<byte> sp = buff[..read];
                // This loop has no normal exit. Once sp is empty, TryDeserialize reports
                // MissingData, and that case does all further reading.
                while(true)
                {
                    // A cancelled worker token throws here. The outer catch logs the exception and
                    // rethrows it.
                    this.WorkerCt.ThrowIfCancellationRequested();
                    var parseResult = StdioMessage.TryDeserialize(sp.Span, out var consumed, out var msg);

                    switch(parseResult)
                    {
                        case ParsingState.NoMessageStart:
                            // Bytes before the next start byte go to stderr and are dropped.
                            sp = ConsumeNonMessage(sp);
                            continue;
                        case ParsingState.MissingData:
                            // The unparsed tail moves to the front of buff and new input is read
                            // after it. For example, 3 leftover bytes go to positions 0 to 2, and
                            // the read fills from index 3.
                            sp.CopyTo(buff);
                            var beforeLen = sp.Length;
                            var nowLen = this.input.Read(buff.Span[beforeLen..]);
                            if(nowLen == 0)
                            {
                                this.Logger.Inform($"The remote party closed the channel.");
                                return;
                            }

                            sp = buff[..(beforeLen + nowLen)];
                            continue;
                        case ParsingState.InvalidCommand:
                            this.Logger.Inform($"Received invalid Command");
                            // Skipping from index 1 discards the start byte of the rejected frame.
                            // Without the offset, IndexOf would find that same byte at 0 and the
                            // loop would never advance.
                            sp = ConsumeNonMessage(sp, 1);
                            continue;
                        case ParsingState.InvalidSender:
                            this.Logger.Inform($"Received invalid Sender");
                            sp = ConsumeNonMessage(sp, 1);
                            continue;
                        case ParsingState.Success:
                            sp = sp[consumed..];
                            this.Logger.Debug($"Received message {msg!.Command}.");
                            break;
                        default:
                            throw new NotSupportedException("No handler for parsing state!");
                    }

                    try
                    {
                        // Responses are written in the order the handler yields them.
                        await using var responses = this.msgHandler.ProcessAsync(msg!, CancellationToken.None).GetAsyncEnumerator();
                        while(await responses.MoveNextAsync())
                        {
                            var response = responses.Current;
                            var written = response.Serialize(msgBuff.Span);
                            this.Write(msgBuff.Span[..written]);
                        }
                    }
                    catch(Exception e)
                    {
                        // A failure while handling one message is logged, and parsing continues
                        // with the next frame.
                        this.Logger.Warn($"Error during stdio message handling. {e}");
                    }
                }
            }
        }
        catch(Exception e)
        {
            // Other errors end the listener and are rethrown to the thread body. These include
            // cancellation, an unknown parsing state and a payload length over 128.
            this.Logger.Err(e);
            throw;
        }
    }
    
    /// <summary>
    /// Writes incoming content to stream (untill a valid message start) to stderr and then returns buffer.
    /// Logging errors makes it possible to add an external listener for debug purposes.
    /// </summary>
    static ReadOnlyMemory<byte> ConsumeNonMessage(ReadOnlyMemory<byte> buff, int start = 0)
    {
        // The search starts at start and the result is shifted back into buff's indices. For
        // example, with [2,9,9,2] and start 1, IndexOf gives 2, so next is 3.
        var next = buff.Span[start..].IndexOf(StdioMessage.StartOfMessage);
        // If no start byte is found, the whole buffer goes to stderr and an empty slice is
        // returned.
        if(next == -1)
            next = buff.Length;
        else
            next += start;
        
        var err = Console.OpenStandardError();
        err.Write(buff.Span[..next]);
        err.Flush();
        
        return buff[next..];
    }
    
    public void SignalReady()
    {
        // A single raw byte, not a framed message.
        this.output.WriteByte(StdioCommand.Ready.AsByte());
    }

    /// <summary>
    ///
    /// Notifies peer that everything is set and starts the "async" pipe reading thread.
    /// This struct does not make out a connect/accept datagram per message
    /// but instead relies on this function as a setup tool for the protocol.
    /// </summary>
    public void StartAndSignalReady()
    {
        // Ready must go out first: StartCommandListener blocks until the peer acknowledges it.
        this.SignalReady();
        this.StartCommandListener();
    }
    
    /// <summary>
    /// Reads a native socket from the byte input.    
    /// </summary>
    public Socket ReadSocket()
    {
        // Expected layout: a 2-byte little-endian payload length, the payload, then one byte of
        // SocketInformationOptions.
        var buff = new byte[ushort.MaxValue + 2];

        var l = 0;
        var pl = (ushort) 0;
        // Each read is capped at the end of the current part. It takes up to 2 bytes until the
        // length is known, then up to the options byte, so bytes after the socket data stay in the
        // stream. For example, a length of 3 reads until l reaches 6.
        while(2 + pl + 1 > l)
        {
            var ll = input.Read(buff.AsSpan(l..(l < 2 ? 2 : 2 + pl + 1)));
            if(ll == 0)
                throw new EndOfStreamException("Input ended before the socket data was complete.");
            l += ll;
            if(pl == 0 && 2 <= l)
                pl = (ushort) ((buff[1] << 8) | buff[0]);
        }

        var payload = new byte[pl];
        buff.AsSpan(2..(2+pl)).CopyTo(payload.AsSpan());
        return new Socket(new SocketInformation
        {         
            ProtocolInformation = payload,
            Options = (SocketInformationOptions) buff[2 + pl]
        });
    }
    
    public ValueTask CancelAsync()
    {
        return this.msgHandler.CancelAsync();
    }
    
    public async ValueTask DisposeAsync()
    {
        // Only the message handler is disposed. The streams are left open.
        await this.msgHandler.DisposeAsync();
    }
}
