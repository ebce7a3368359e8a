/*
 * Splits a byte stream into typed chunks at single-byte separators, keeping its state between
 * calls so that a unit, error or notification may span several buffers. Parse is a lazy iterator:
 * each chunk is produced as the caller advances, and the state changes as it goes. Chunk bytes
 * never include a separator.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace Wellano.Rpc;

public class RpcParser
{
    /// <summary>
    /// Waiting means the next byte must open a new message or be a lone end marker.
    /// </summary>
    private ParserState state = ParserState.Waiting;

    public IEnumerable<Chunk> Parse(ReadOnlyMemory<byte> data)
    {
        while (!data.IsEmpty)
        {
            if (ParserState.Waiting == state)
            {
                // Any other leading byte throws ArgumentOutOfRangeException.
                var firstByte = (Separator)data.Span[0];
                switch (firstByte)
                {
                    case Separator.StartOfText:
                        state = ParserState.Notification;
                        break;
                    case Separator.EndOfText:
                        state = ParserState.EndOfUnit;
                        break;
                    case Separator.NegativeAcknowledge:
                        state = ParserState.Error;
                        break;
                    case Separator.UnitSeparator:
                        state = ParserState.Unit;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("separator", firstByte, null);
                }

                // An end marker with nothing before it yields EmptyMessage, and the parser waits
                // again.
                if (firstByte == Separator.EndOfText)
                {
                    yield return new Chunk(ChunkType.EmptyMessage, ReadOnlyMemory<byte>.Empty);
                    state = ParserState.Waiting;
                    data = data[1..];
                    continue;
                }
                data = data[1..];
            }

            // Example: a buffer holding a unit separator, "ab", a unit separator, "c" and the end
            // marker first sets Unit, then yields UnitComplete "ab", and then yields
            // UnitAndMessageComplete "c" and returns to Waiting.
            var idx = data.Span.IndexOfAny(RpcConstants.Separators.Span);
            // No separator remains, so the rest is yielded as an incomplete chunk and the state is
            // kept for the next Parse call. A buffer ending right after the opening separator
            // yields an empty incomplete chunk.
            if (-1 == idx)
            {
                var type = state switch
                {
                    ParserState.Unit => ChunkType.UnitIncomplete,
                    ParserState.Notification => ChunkType.NotificationIncomplete,
                    ParserState.Error => ChunkType.UnitErrorIncomplete,
                    _ => throw new ArgumentOutOfRangeException()
                };
                yield return new Chunk(type, data);
                yield break;
            }
            var separator = (Separator)data.Span[idx];
            ChunkType chunkType;
            switch (separator)
            {
                case Separator.EndOfText:
                    chunkType = state switch
                    {
                        ParserState.Error => ChunkType.UnitErrorAndMessageComplete,
                        ParserState.Notification => ChunkType.NotificationComplete,
                        ParserState.Unit => ChunkType.UnitAndMessageComplete,
                        _ => throw new ProtocolViolationException()
                    };
                    state = ParserState.Waiting;
                    break;
                // Inside a unit, this marker switches to error text without yielding a chunk at
                // this point.
                case Separator.NegativeAcknowledge when ParserState.Unit == state:
                    data = data[(idx + 1)..];
                    state = ParserState.Error;
                    continue;
                // Another unit follows in the same message, so the state stays Unit.
                case Separator.UnitSeparator when ParserState.Unit == state:
                    chunkType = ChunkType.UnitComplete;
                    state = ParserState.Unit;
                    break;
                // Other combinations, such as a unit separator inside a notification, throw
                // ProtocolViolationException.
                default:
                    throw new ProtocolViolationException();
            }
            yield return new Chunk(chunkType, data[..idx]);

            data = data[(idx + 1)..];
        }
    }
}
