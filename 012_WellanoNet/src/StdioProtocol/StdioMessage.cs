using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using Wellano.Common;
using Wellano.Persistence.Core;

namespace Wellano.Net.StdioProtocol;

/// <summary>
/// Message Header Layout (8 bytes total):
/// Offset 0:   [u8  ] - Start of message (always 2)
/// Offset 1:   [u8  ] - Sender
/// Offset 2:   [u8  ] - Command type
/// Offset 3-6: [u32 ] - Message ID (unsigned integer)
/// Offset 7:   [u8  ] - Payload length
///
/// Followed by variable-length payload (if any).
/// NOTE: Payload may not exceed 128 bytes.
/// </summary>
public class StdioMessage: IEquatable<StdioMessage>
{
    /// <summary>
    /// Header size. A message with an empty payload is exactly this long.
    /// </summary>
    public const int HeaderLen = 8;
    public const byte StartOfMessage = 2;
    
    public StdioSender      Sender  { get; }
    public StdioCommand     Command { get; }
    public uint             Id      { get; }
    public Memory<byte>     Payload { get; }

    public StdioMessage(StdioSender sender, StdioCommand command, uint id)
    {
        this.Sender = sender;
        this.Command = command;
        this.Id = id;
        this.Payload = Memory<byte>.Empty;
    }

    public StdioMessage(StdioSender sender, StdioCommand command, uint id, Memory<byte> data)
    {
        this.Sender = sender;
        this.Command = command;
        this.Id = id;
        // The cap keeps the length within the single header byte and a full message within 136
        // bytes.
        if(data.Length > 128)
            throw new ArgumentException("Payload is longer than 128 bytes");
        this.Payload = data;
    }

    public static StdioMessage NewAbortSingle(DateTime timestamp)
    {
        // The ticks are written as 8 bytes in machine byte order. ContentAsTimestamp reads them
        // back with Kind set to Utc.
        var bytes = BitConverter.GetBytes(timestamp.Ticks);
        return new StdioMessage(StdioSender.Worker, StdioCommand.CancelSingle, StdioMessage.NewMessageId(), bytes);
    }
    
    public static StdioMessage NewAbortAll(ValidPath name)
    {
        // A path whose UTF-8 form exceeds 128 bytes makes the constructor throw.
        var bytes = Wellano.Common.Encoding.Utf8NoPreamble.Instance.GetBytes(name.AsApiPath());
        return new(StdioSender.Worker, StdioCommand.CancelAll, StdioMessage.NewMessageId(), bytes);
    }
    
    public static StdioMessage NewAck(uint id)
    {
        return new StdioMessage(StdioSender.Worker, StdioCommand.Ack, id);
    }
    public static StdioMessage NewAck(uint id, DateTime timestamp)
    {
        var bytes = BitConverter.GetBytes(timestamp.Ticks);
        return new StdioMessage(StdioSender.Worker, StdioCommand.Ack, id, bytes);
    }

    public static StdioMessage NewErr(uint id)
    {
        return new StdioMessage(StdioSender.Worker, StdioCommand.Err, id);
    }

    public DateTime ContentAsTimestamp()
    {
        var bytes = this.Payload.Span;
        // Throws if the payload is shorter than 8 bytes.
        var ticks = BitConverter.ToInt64(bytes);
        return new DateTime(ticks, DateTimeKind.Utc);
    }
    
    public string ContentAsUtf8String()
    {
        var bytes = this.Payload.Span;
        return System.Text.Encoding.UTF8.GetString(bytes);
    }

    /// <summary>
    /// Reads a message from a buffer.
    /// Skips any invalid bytes preceeding a possibly valid message start.
    /// </summary>
    /// <param name="buffer">The input buffer to parse from.</param>
    /// <param name="consumed">Number of bytes consumed, including the header.</param>
    /// <param name="message">Returns null when status is !Success</param>
    /// <returns>Indicates weather parsing was successful and returns reason for invalid states</returns>
    public static ParsingState TryDeserialize(ReadOnlySpan<byte> buffer, out int consumed, [NotNullWhen(true)]out StdioMessage? message)
    {
        // The out values are set first, so every non-Success result reports 0 consumed and a null
        // message.
        consumed = 0;
        message = null;
        // Ensure we have at least the complete header
        if(buffer.Length < StdioMessage.HeaderLen)
            return ParsingState.MissingData;

        // 2 is StartOfMessage.
        if(buffer[0] != 2)
            return ParsingState.NoMessageStart;
        
        if(!buffer[1].TryAsStdioSender(out var sender))
            return ParsingState.InvalidSender;
        
        if(!buffer[2].TryAsStdioCommand(out var command))
            return ParsingState.InvalidCommand; // message should be discarded

        // The ID is read in machine byte order, matching Serialize.
        var id = BitConverter.ToUInt32(buffer.Slice(3, 4));

        var payloadLength = (int) buffer[7];
        var totalLength = payloadLength + 8; // header is 8 bytes

        // Completeness is checked before the size limit, so an oversized length is only rejected
        // once all its bytes have arrived.
        if(buffer.Length < totalLength)
            return ParsingState.MissingData;
        
        if(payloadLength > 128)
            throw new StdioProtocolException("Content is longer then 128 bytes");

        // ToArray copies the payload, so the message does not share the receive buffer, which
        // later reads overwrite.
        message = new StdioMessage(sender, command, id, buffer[8..totalLength].ToArray());
        consumed = totalLength;
        return ParsingState.Success;
    }

    public int Serialize(Span<byte> buffer)
    {
        if(buffer.Length < 8 + this.Payload.Length)
            throw new StdioProtocolException("Buffer to short!");
        buffer[0] = StartOfMessage;
        buffer[1] = (byte) this.Sender;
        buffer[2] = (byte) this.Command;
        BitConverter.TryWriteBytes(buffer.Slice(3, 4), this.Id);
        // Fits in one byte because the constructor caps payloads at 128.
        buffer[7] = (byte) this.Payload.Length;
        this.Payload.Span.CopyTo(buffer[8..]);
        return 8 + this.Payload.Length;
    }
    
    public static uint NewMessageId()
    {
        // Yields 1 to int.MaxValue - 1. It is never 0, which registration rejects, and bit 31 is
        // never set, which SyncRegistrations uses as its lock bit.
        return (uint) Random.Shared.Next(1, int.MaxValue);
    }

    public bool Equals(StdioMessage? other)
    {
        if(other == null)
            return false;
        if(this == other)
            return true;
        return this.Sender == other.Sender
               && this.Command == other.Command
               && this.Id == other.Id
               && this.Payload.Span.SequenceEqual(other.Payload.Span);
    }

    public override bool Equals(object? obj)
    {
        if(obj == null)
            return false;
        if(this == obj)
            return true;
        if(obj.GetType() != this.GetType())
            return false;
        return this.Equals((StdioMessage) obj);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine((byte) this.Sender, (byte) this.Command, this.Id, this.Payload.Length);
    }
}

/// <summary>
/// Marker exception used to signal that an illegal state was reached while processing stdio stream.
/// After catching and handling these, stdio should be considered compromised and ideally be cancelled or restarted.
/// </summary>
public class StdioProtocolException(string message) : Exception(message);
