/*
 * Turns fed byte buffers into calls on injected parsers by walking the chunks RpcParser yields,
 * with a PayloadProcessorState value recording where it stands. The caller feeds a buffer while in
 * InputRequired and calls Process until it returns InputRequired again. MessageCompleted marks
 * each finished message, and AsyncPending means a unit or error parser returned a Task that
 * CompleteProcessingAsync must await. Each message's units use successive parsers from a sequence
 * the factory builds afresh per message, while error and notification text go to string parsers
 * whose callbacks receive the finished text. A parse failure leaves PayloadParsingFailed until
 * Recover.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc;

/// <summary>
/// This class processes the payload of an RPC request or response without understanding the semantics of the particular request.
/// The code works within the traditional synchronous stream model so that it can be used in situations where
/// we don't have the async io code.
/// </summary>
public class PayloadProcessor
{
    /// <summary>
    /// Enumerator over the chunks of the current buffer, advanced by Process. It is null before any
    /// Feed and after a buffer is fully consumed, and its Current tells Recover and
    /// CompleteProcessingAsync which chunk was in progress.
    /// </summary>
    private IEnumerator<Chunk>? chunks;
    /// <summary>
    /// Holds parsing state across Feed calls, so a chunk split over two buffers continues where the
    /// last one stopped.
    /// </summary>
    private readonly RpcParser valbetiaRpcParser = new RpcParser();
    private readonly PayloadParserString notificationParser;
    private readonly PayloadParserString errorParser;
    /// <summary>
    /// Invoked on the first unit chunk of every message to obtain that message's unit parsers in
    /// order.
    /// </summary>
    private readonly Func<IEnumerable<PayloadParser>> newUnitParsers;
    /// <summary>
    /// Null between messages; ParseUnitChunk treats null as the start of a new message.
    /// </summary>
    private IEnumerator<PayloadParser>? unitParsers;
    private PayloadParser? unitParser;
    /// <summary>
    /// Pending work from the last unit or error parse, or null when that parse completed
    /// synchronously.
    /// </summary>
    private Task? asyncParse;
    private PayloadProcessorState state;

    internal PayloadProcessor(
        Func<IEnumerable<PayloadParser>> newUnitParsers,
        Action<string> notificationComplete,
        Action<string> errorComplete)
    {
        this.newUnitParsers = newUnitParsers;
        notificationParser = new PayloadParserString(notificationComplete);
        // The error callback receives the complete error text; this processor does not interpret
        // it.
        errorParser = new PayloadParserString(errorComplete);
    }

    /// <summary>
    /// Hands the given memory to the parser.
    /// </summary>
    /// <param name="newInput">
    /// The input to process.
    /// Please note that the "new" in the argument name means "new", i.e. the data is new to this class,
    /// because it has never been fed before.
    /// </param>
    /// <exception cref="InvalidOperationException">
    /// The previous message has not been completed yet.
    /// </exception>
    internal void Feed(ReadOnlyMemory<byte> newInput)
    {
        // Feed is accepted only when the state is InputRequired, once the last buffer is used up.
        if (PayloadProcessorState.InputRequired != state)
        {
            throw new InvalidOperationException(state.ToString());
        }

        // The returned sequence is lazy, so parsing happens only as Process moves through it.
        chunks = valbetiaRpcParser.Parse(newInput).GetEnumerator();
        state = PayloadProcessorState.ReadyToParse;
    }

    private void FinishMessage()
    {
        // If the last unit is still parsing asynchronously, the message is marked
        // AsyncPendingMessageCompleted and becomes MessageCompleted after CompleteProcessingAsync.
        PayloadProcessorState nextState = state switch
        {
            PayloadProcessorState.ReadyToParse => PayloadProcessorState.MessageCompleted,
            PayloadProcessorState.AsyncPending => PayloadProcessorState.AsyncPendingMessageCompleted,
            _ => throw new InvalidOperationException(state.ToString())
        };
        // Clearing both fields forces a new parser sequence from the factory for the next message.
        unitParsers = null;
        unitParser = null;
        state = nextState;
    }

    private void NextUnit()
    {
        if (unitParsers is null)
        {
            throw new InvalidOperationException(nameof(unitParsers));
        }

        try
        {
            // Failing to move on means the message has more units than the sequence supplies, and
            // this is reported as a protocol violation.
            if (!unitParsers.MoveNext())
            {
                throw new ProtocolViolationException("expected end of message, but found unit");
            }
        }
        catch
        {
            // A parser sequence that fails or runs out fails the current chunk, which Recover can
            // then skip.
            state = PayloadProcessorState.PayloadParsingFailed;
            throw;
        }

        // A null parser in the sequence is refused here.
        unitParser = unitParsers.Current ?? throw new InvalidOperationException();
    }

    private void ParseUnitChunk(ReadOnlyMemory<byte> bytes, bool isComplete, CancellationToken cancellationToken)
    {
        if (PayloadProcessorState.ReadyToParse != state)
        {
            throw new InvalidOperationException(state.ToString());
        }

        // Start of a message's units: create its parser sequence and take the first parser.
        if (unitParsers is null)
        {
            unitParsers = newUnitParsers().GetEnumerator();
            NextUnit();
        }

        try
        {
            asyncParse = unitParser!.Parse(bytes, isComplete, cancellationToken);
        }
        catch
        {
            state = PayloadProcessorState.PayloadParsingFailed;
            throw;
        }

        // A non-null Task hands control back to the caller, who awaits it through
        // CompleteProcessingAsync.
        if (asyncParse != null)
        {
            state = PayloadProcessorState.AsyncPending;
        }
    }

    private void ParseErrorChunk(ReadOnlyMemory<byte> bytes, bool isComplete, CancellationToken cancellationToken)
    {
        if (PayloadProcessorState.ReadyToParse != state)
        {
            throw new InvalidOperationException(state.ToString());
        }

        try
        {
            asyncParse = errorParser.Parse(bytes, isComplete, cancellationToken);
        }
        catch
        {
            state = PayloadProcessorState.PayloadParsingFailed;
            throw;
        }

        // Error text may also be parsed asynchronously and is then completed the same way as a
        // unit.
        if (asyncParse != null)
        {
            state = PayloadProcessorState.AsyncPending;
        }
    }

    private void ParseNotificationChunk(ReadOnlyMemory<byte> bytes, bool isComplete)
    {
        try
        {
            notificationParser.Parse(bytes, isComplete);
        }
        catch
        {
            // As for a unit or error chunk, Recover takes the processor out of this state.
            state = PayloadProcessorState.PayloadParsingFailed;
            throw;
        }
    }

    internal async Task CompleteProcessingAsync()
    {
        // Only the two pending states are valid, and the target state is fixed before the await.
        PayloadProcessorState nextState = state switch
        {
            PayloadProcessorState.AsyncPending => PayloadProcessorState.ReadyToParse,
            PayloadProcessorState.AsyncPendingMessageCompleted => PayloadProcessorState.MessageCompleted,
            _ => throw new InvalidOperationException(state.ToString())
        };
        try
        {
            await asyncParse!;
        }
        catch
        {
            state = PayloadProcessorState.PayloadParsingFailed;
            throw;
        }

        // Process does not advance past a UnitComplete whose parse went async, so the next parser
        // is taken here. After UnitAndMessageComplete the sequence is already cleared and nothing
        // is advanced.
        var currentChunkType = chunks?.Current.Type;
        if (ChunkType.UnitComplete == currentChunkType)
        {
            NextUnit();
        }

        state = nextState;
    }

    internal PayloadProcessorState Process(CancellationToken cancellationToken)
    {
        var currentState = state;
        switch (currentState)
        {
            // Waiting for Feed.
            case PayloadProcessorState.InputRequired:
                return state;
            case PayloadProcessorState.ReadyToParse:
            case PayloadProcessorState.MessageCompleted:
                if (chunks is null)
                {
                    throw new InvalidOperationException(nameof(chunks));
                }

                // After a completed message the rest of the buffer may hold the next one, whose
                // chunks are parsed in ReadyToParse.
                state = PayloadProcessorState.ReadyToParse;
                // For example, a buffer with one unit split as UnitIncomplete then UnitComplete
                // parses both parts with the same parser, advances to the next parser after the
                // second part, and returns InputRequired once the buffer is exhausted.
                while (chunks.MoveNext())
                {
                    var chunk = chunks.Current;
                    switch (chunk.Type)
                    {
                        case ChunkType.UnitIncomplete:
                            ParseUnitChunk(chunk.Bytes, false, cancellationToken);
                            break;
                        case ChunkType.UnitComplete:
                            ParseUnitChunk(chunk.Bytes, true, cancellationToken);
                            // A pending parser must not be replaced before its Task has been
                            // awaited.
                            if (state != PayloadProcessorState.AsyncPending)
                            {
                                NextUnit();
                            }

                            break;
                        case ChunkType.UnitAndMessageComplete:
                            ParseUnitChunk(chunk.Bytes, true, cancellationToken);
                            FinishMessage();
                            break;
                        case ChunkType.UnitErrorIncomplete:
                            ParseErrorChunk(chunk.Bytes, false, cancellationToken);
                            break;
                        case ChunkType.UnitErrorAndMessageComplete:
                            ParseErrorChunk(chunk.Bytes, true, cancellationToken);
                            FinishMessage();
                            break;
                        case ChunkType.NotificationIncomplete:
                            ParseNotificationChunk(chunk.Bytes, false);
                            break;
                        case ChunkType.NotificationComplete:
                            ParseNotificationChunk(chunk.Bytes, true);
                            FinishMessage();
                            break;
                        // A message without units completes directly.
                        case ChunkType.EmptyMessage:
                            state = PayloadProcessorState.MessageCompleted;
                            break;
                        default:
                            throw new NotSupportedException(chunk.Type.ToString());
                    }

                    // Return on any state change, so each completed message or pending Task is
                    // reported separately.
                    if (PayloadProcessorState.ReadyToParse != state)
                    {
                        return state;
                    }
                }

                // All chunks of this buffer are handled; more input is required.
                chunks.Dispose();
                chunks = null;
                state = PayloadProcessorState.InputRequired;
                return state;
            // Failed and pending states must first go through Recover or CompleteProcessingAsync.
            default:
                throw new InvalidOperationException(state.ToString());
        }
    }

    /// <summary>
    /// Never ends, so skipping the rest of a failed message cannot exhaust the sequence.
    /// </summary>
    static IEnumerable<PayloadParser> IgnoreUnits()
    {
        while (true)
        {
            yield return IgnoreParser;
        }
    }

    internal void Recover()
    {
        if (PayloadProcessorState.PayloadParsingFailed != state)
        {
            throw new InvalidOperationException();
        }

        // Whatever chunk failed, the current message's parsers are discarded.
        unitParser = null;
        unitParsers?.Dispose();
        unitParsers = null;
        if (chunks is null)
        {
            throw new InvalidOperationException(nameof(chunks));
        }
        // After an exception Process has not moved on, so Current is the chunk that failed.
        var chunk = chunks.Current;

        switch (chunk.Type)
        {
            // The message continues past this chunk, so its later unit chunks are swallowed by the
            // ignoring parser.
            case ChunkType.UnitIncomplete:
            case ChunkType.UnitComplete:
            case ChunkType.UnitErrorIncomplete:
            case ChunkType.NotificationIncomplete:
                unitParsers = IgnoreUnitParsers;
                NextUnit();
                state = PayloadProcessorState.ReadyToParse;
                break;
            // This chunk closed the message, so the next message starts normally.
            case ChunkType.UnitAndMessageComplete:
            case ChunkType.UnitErrorAndMessageComplete:
            case ChunkType.NotificationComplete:
                state = PayloadProcessorState.MessageCompleted;
                break;
            default:
                throw new NotSupportedException(chunk.Type.ToString());
        }
    }

    /// <summary>
    /// Ignores every chunk it receives.
    /// </summary>
    static readonly PayloadParserChunks IgnoreParser = new(chunk => { });
    /// <summary>
    /// Returns a new enumerator each time it is read.
    /// </summary>
    static IEnumerator<PayloadParser> IgnoreUnitParsers => IgnoreUnits().GetEnumerator();
}
