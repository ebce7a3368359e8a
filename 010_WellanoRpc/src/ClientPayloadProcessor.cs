/*
 * Drives RpcParser over fed byte buffers and routes each chunk it yields to a unit, error or
 * notification parser, tracking progress in a PayloadProcessorState value. A caller feeds a buffer
 * only in InputRequired and then calls Process repeatedly. Process returns after a message
 * completes, when a unit parser hands back a Task (AsyncPending, to be finished with
 * CompleteProcessingAsync), or once the buffer is used up. Units of one message are parsed by
 * successive parsers from a sequence the injected factory builds for each message. An error
 * payload is read as JSON into an ErrorInfo and raised as RpcRequestException when its message
 * finishes, and a parse failure leaves PayloadParsingFailed, from which only Recover continues.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Rpc.Error;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc;

/// <summary>
/// This class processes the payload of an RPC request or response without understanding the semantics of the particular request.
/// The code works within the traditional synchronous stream model so that it can be used in situations where
/// we don't have the async io code.
/// </summary>
public class ClientPayloadProcessor
{
    /// <summary>
    /// Lazy chunk sequence over the buffer last fed. It is null before the first Feed and again
    /// after Process has drained it, and its Current is read by Recover and CompleteProcessingAsync
    /// to learn which chunk was being handled.
    /// </summary>
    private IEnumerator<Chunk>? chunks;
    /// <summary>
    /// Keeps its own parser state between Parse calls, so a unit, error or notification cut at a
    /// buffer boundary continues in the next fed buffer.
    /// </summary>
    private readonly RpcParser valbetiaRpcParser = new RpcParser();
    private readonly PayloadParserString notificationParser;
    /// <summary>
    /// Called on the first unit chunk of each message to get the parsers for that message's units,
    /// in order.
    /// </summary>
    private readonly Func<IEnumerable<PayloadParser>> newUnitParsers;
    private readonly PayloadParserString errorParser;
    /// <summary>
    /// Enumerator over the current message's unit parsers. It is null between messages, which tells
    /// ParseUnitChunk to call the factory.
    /// </summary>
    private IEnumerator<PayloadParser>? unitParsers;
    private PayloadParser? unitParser;
    /// <summary>
    /// Task returned by the last unit or error parse, awaited by CompleteProcessingAsync; null when
    /// that parse finished synchronously.
    /// </summary>
    private Task? asyncParse;
    /// <summary>
    /// Set by the error parser's callback and cleared by FinishMessage just before it throws.
    /// </summary>
    private ErrorInfo? currentError;
    private PayloadProcessorState state;

    internal ClientPayloadProcessor(in Func<IEnumerable<PayloadParser>> newUnitParsers, in Action<string> notificationComplete)
    {
        // The callback runs once the error text is complete; the resulting ErrorInfo is held until
        // FinishMessage rather than thrown from inside the parser.
        errorParser = new PayloadParserString(s => { currentError = ErrorInfo.FromJson(s); });
        this.newUnitParsers = newUnitParsers;
        this.notificationParser = new PayloadParserString(notificationComplete);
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
        // Any state other than InputRequired throws, with the state's name as the message.
        if (state != PayloadProcessorState.InputRequired)
        {
            throw new InvalidOperationException(state.ToString());
        }

        // Parse is an iterator, so nothing is parsed here; chunks are produced one at a time as
        // Process advances the enumerator.
        chunks = valbetiaRpcParser.Parse(newInput).GetEnumerator();
        state = PayloadProcessorState.ReadyToParse;
    }

    private void FinishMessage()
    {
        // A message that ends while its last unit's Task is still pending becomes
        // AsyncPendingMessageCompleted, which CompleteProcessingAsync later settles as
        // MessageCompleted.
        PayloadProcessorState nextState = state switch
        {
            PayloadProcessorState.ReadyToParse => PayloadProcessorState.MessageCompleted,
            PayloadProcessorState.AsyncPending => PayloadProcessorState.AsyncPendingMessageCompleted,
            _ => throw new InvalidOperationException(state.ToString())
        };
        // Dropping the parser sequence makes the next message's first unit chunk ask the factory
        // for a fresh one.
        unitParsers = null;
        unitParser = null;
        state = nextState;
        // The state is advanced before the error is thrown, so after catching RpcRequestException
        // the caller can keep calling Process on the rest of the buffer.
        if (currentError is not null)
        {
            var error = new RpcRequestException(currentError);
            currentError = null;
            throw error;
        }
    }

    private void NextUnit()
    {
        if (unitParsers is null)
        {
            throw new InvalidOperationException(nameof(unitParsers));
        }

        try
        {
            // Running out of parsers means the message carries more units than the factory's
            // sequence provides.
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

        // A null entry in the parser sequence is rejected here rather than later, at Parse.
        unitParser = unitParsers.Current ?? throw new InvalidOperationException();
    }

    /// <summary>
    /// All error text goes to one shared parser, whose result reaches currentError through the
    /// constructor's callback.
    /// </summary>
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

    private void ParseUnitChunk(ReadOnlyMemory<byte> bytes, bool isComplete, CancellationToken cancellationToken)
    {
        if (PayloadProcessorState.ReadyToParse != state)
        {
            throw new InvalidOperationException(state.ToString());
        }

        // First unit chunk of a message: build this message's parser sequence and select its first
        // parser.
        if (unitParsers is null)
        {
            unitParsers = newUnitParsers().GetEnumerator();
            NextUnit();
        }

        try
        {
            // Relies on unitParser having been set together with unitParsers, either by NextUnit
            // or by Recover.
            asyncParse = unitParser!.Parse(bytes, isComplete, cancellationToken);
        }
        catch
        {
            state = PayloadProcessorState.PayloadParsingFailed;
            throw;
        }

        // A returned Task means the parser finishes later; Process stops, and the caller must
        // await CompleteProcessingAsync before continuing.
        if (asyncParse != null)
        {
            state = PayloadProcessorState.AsyncPending;
        }
    }

    internal async Task CompleteProcessingAsync()
    {
        // The next state is chosen before awaiting, so a call in any other state fails without
        // touching asyncParse.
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

        // For a pending UnitComplete chunk Process skipped NextUnit, so the advance happens here
        // once the unit's Task is done. For UnitAndMessageComplete FinishMessage has already
        // cleared the sequence, and no advance is made.
        var currentChunkType = chunks?.Current.Type;
        if (ChunkType.UnitComplete == currentChunkType)
        {
            NextUnit();
        }

        state = nextState;
    }

    internal PayloadProcessorState Process(in CancellationToken cancellationToken)
    {
        var currentState = state;
        switch (currentState)
        {
            // Nothing is left to parse until Feed is called.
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
                // For example, a buffer holding two units of one message yields UnitComplete and
                // then UnitAndMessageComplete. The first is parsed by the first parser, which is
                // then replaced by the next; the second is parsed by that next parser, finishes
                // the message, and Process returns MessageCompleted with the enumerator kept for
                // any later message.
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
                            // When the parse went async, advancing is left to
                            // CompleteProcessingAsync so that the pending parser is not replaced.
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
                            // Notification chunks are parsed synchronously, and the state is
                            // unchanged until the notification completes or its parse fails.
                            ParseNotificationChunk(chunk.Bytes, false);
                            break;
                        case ChunkType.NotificationComplete:
                            ParseNotificationChunk(chunk.Bytes, true);
                            FinishMessage();
                            break;
                        // A message with no units finishes without touching any parser.
                        case ChunkType.EmptyMessage:
                            state = PayloadProcessorState.MessageCompleted;
                            break;
                        default:
                            throw new NotSupportedException(chunk.Type.ToString());
                    }

                    // Every state change ends this call, so the caller sees each completed message
                    // and each pending Task one at a time.
                    if (PayloadProcessorState.ReadyToParse != state)
                    {
                        return state;
                    }
                }

                // Buffer used up: release the enumerator and ask for more input.
                chunks.Dispose();
                chunks = null;
                state = PayloadProcessorState.InputRequired;
                return state;
            // PayloadParsingFailed, AsyncPending and AsyncPendingMessageCompleted land here; they
            // need Recover or CompleteProcessingAsync first.
            default:
                throw new InvalidOperationException(state.ToString());
        }
    }

    /// <summary>
    /// Endless sequence, so NextUnit never runs out while the rest of a failed message is being
    /// skipped.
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

        // The failed message's own parsers are dropped, whatever kind of chunk failed.
        unitParser = null;
        unitParsers?.Dispose();
        unitParsers = null;
        if (chunks is null)
        {
            throw new InvalidOperationException(nameof(chunks));
        }

        // Current is still the chunk whose handling failed, since Process does not advance after
        // an exception.
        var chunk = chunks.Current;
        switch (chunk.Type)
        {
            // The failed message is still open, so its remaining unit chunks go to the ignoring
            // parser until the message ends.
            case ChunkType.UnitIncomplete:
            case ChunkType.UnitComplete:
            case ChunkType.UnitErrorIncomplete:
            case ChunkType.NotificationIncomplete:
                unitParsers = IgnoreUnitParsers;
                NextUnit();
                state = PayloadProcessorState.ReadyToParse;
                break;
            // The failed chunk also ended its message, so parsing resumes with the next message.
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
    /// Accepts and discards every chunk it is given.
    /// </summary>
    static readonly PayloadParser IgnoreParser = new PayloadParserChunks(_ => { });
    /// <summary>
    /// Each access starts a new enumerator.
    /// </summary>
    static IEnumerator<PayloadParser> IgnoreUnitParsers => IgnoreUnits().GetEnumerator();
}
