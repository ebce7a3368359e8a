/*
 * Defines the byte values used in the frame header for senders and commands, and the outcomes of
 * parsing a frame. Extension methods check a raw header byte against these values before casting
 * it.
 */
using System.Runtime.CompilerServices;

namespace Wellano.Net.StdioProtocol;

public enum StdioSender : byte
{
    Worker = 0,
    Listener = 1,
    Service = 2,
}

/// <summary>
/// StdioHandler chooses how to advance through input based on each of these values.
/// </summary>
public enum ParsingState
{
    NoMessageStart = 0,
    MissingData = 1,
    InvalidCommand = 2,
    InvalidSender = 3,
    Success = 4
}

public enum StdioCommand: byte
{
    /// <summary>
    /// Ready is also written as a lone byte by StdioHandler.SignalReady.
    /// </summary>
    Ready = 6,
    CancelSingle = 7,
    Ack = 8,
    Err = 9,
    CancelAll = 10,
    Shutdown = 24
}

static class StdioProtocolByteExtensions
{
    public static bool TryAsStdioSender(this byte self, out StdioSender sender)
    {
        bool ok;
        // Only bytes 0 to 2 are valid senders. A byte of 3, for example, gives InvalidSender.
        if(self <= (int) StdioSender.Service)
            (ok, sender) = (true, (StdioSender) self);
        else
            (ok, sender) = (false, default(StdioSender));
        return ok;
    }

    public static bool TryAsStdioCommand(this byte self, out StdioCommand command)
    {
        bool ok;
        // Command values are sparse, so each one is listed. A byte of 11, for example, gives
        // InvalidCommand.
        switch(self)
        {
            case (int) StdioCommand.Ready:
            case (int) StdioCommand.CancelSingle:
            case (int) StdioCommand.Ack:
            case (int) StdioCommand.Err:
            case (int) StdioCommand.CancelAll:
            case (int) StdioCommand.Shutdown:
                (ok, command) = (true, (StdioCommand) self);
                break;
            default:
                (ok, command) = (false, default(StdioCommand));
                break;
        }
        
        return ok;
    }
}

static class StdioProtocolCommandExtensions
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static byte AsByte(this StdioCommand c)
    {
        return (byte) c;
    }
}
