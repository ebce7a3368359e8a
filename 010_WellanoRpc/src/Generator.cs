using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using Wellano.Common.Encoding;
using Wellano.Json;
using Wellano.Persistence.Core;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc
{
    [SuppressMessage("Major Code Smell", "S927:Parameter names should match base declaration and other partial definitions")]
    internal sealed class Generator
    {
        // important to use max chunk size here because this buffer needs to be able to fit everything that
        // the JsonWriter writes (including paths and strings)
        private readonly CharsToBytes charsToBytes = new CharsToBytes(1048576);

        // Checks if the payload does not contain a separator. This is important mostly because the client can't
        // handle a response message that would contain e.g. unexpected SOH character. This restriction also needs 
        // to extend to client requests to ensure consistency.
        //
        // We only check for separators here because that's the most simple check to perform and adequately covers the
        // potential problems. Other kinds of control characters might theoretically cause issues with specific
        // implementation in clients, but normally clients are implemented generically without the need to look at what
        // characters are exchanged between the client and server.
        private static void CheckPayload(ReadOnlySpan<byte> payload)
        {
            var idx = payload.IndexOfAny(RpcConstants.Separators.Span);

            if (idx != -1)
            {
                throw new FormatException("separators are not allowed in payload");
            }
        }

        // Encode a string (with a max length check) and check there are no separators
        private ReadOnlyMemory<byte> EncodeAndCheck(string payload)
        {
            // Null and empty strings both become an empty unit, with no encoding step.
            if (string.IsNullOrEmpty(payload))
            {
                return ReadOnlyMemory<byte>.Empty;
            }

            // The returned bytes come from the shared charsToBytes buffer, so they are only valid
            // until the next Encode call; each unit has to be consumed before the iterator moves
            // on.
            var bytes = charsToBytes.Encode(payload);
            CheckPayload(bytes.Span);

            return bytes.Memory;
        }

        // Builds bytes for a notification message (e.g. TC function), consisting of control bytes (start/end)
        // and a payload inbetween.
        //
        // A notification looks like this:
        //
        // |  SOT - Payload - EOT  |
        //
        internal IEnumerable<ReadOnlyMemory<byte>> MakeNotification(string payload)
        {
            // Unlike EncodeAndCheck, there is no empty-string shortcut here, so a null payload
            // goes straight to Encode.
            var payloadBytes = charsToBytes.Encode(payload);
            CheckPayload(payloadBytes.Span);

            yield return RpcConstants.StartOfText;
            yield return payloadBytes.Memory;
            yield return RpcConstants.EndOfText;
        }

        // Builds bytes for a unit error
        internal IEnumerable<ReadOnlyMemory<byte>> MakeUnitError(string payload)
        {
            // Framed the same way as a notification, but opened with NAK instead of SOT so the
            // receiver can tell it is an error.
            var payloadBytes = charsToBytes.Encode(payload);
            CheckPayload(payloadBytes.Span);

            yield return RpcConstants.NegativeAcknowledge;
            yield return payloadBytes.Memory;
            yield return RpcConstants.EndOfText;
        }

        // Builds bytes for a generic request message, consisting of at minimum the exchange name, with control
        // characters before and after, e.g.:
        //
        // | US - ExchangeName - US - Unit1 - US - Unit2 ... - US - Unit n - EOT |
        internal IEnumerable<ReadOnlyMemory<byte>> MakeRequest(
            string exchangeName,
            IEnumerable<PayloadGenerator> payloadGenerators)
        {
            // The exchange name sits in the first unit, so the request starts with a separator
            // just like every later unit.
            yield return RpcConstants.UnitSeparator;

            var exchangeNameBytes = charsToBytes.Encode(exchangeName);
            CheckPayload(exchangeNameBytes.Span);

            yield return exchangeNameBytes.Memory;

            foreach (var unit in BuildUnits(payloadGenerators))
            {
                // Strings and paths are already checked by EncodeAndCheck; this check matters for
                // raw chunks and repeats work for the other types.
                CheckPayload(unit.Span);
                yield return RpcConstants.UnitSeparator;
                yield return unit;
            }

            yield return RpcConstants.EndOfText;
        }

        // Let's build response units
        private IEnumerable<ReadOnlyMemory<byte>> BuildUnits(IEnumerable<PayloadGenerator> payloadGenerators)
        {
            foreach (var payloadGenerator in payloadGenerators)
            {
                if (payloadGenerator is PayloadGeneratorStrings g1)
                {
                    foreach (var s in g1.Strings)
                    {
                        yield return EncodeAndCheck(s);
                    }
                }
                else if (payloadGenerator is PayloadGeneratorPaths g2)
                {
                    // Created lazily, so a list that holds only null paths never allocates a
                    // writer.
                    StringBuilder sb = null;
                    StringWriter sw = null;
                    JsonWriter jw = null;

                    // Yield each path as a separate unit. The content does not actually have to be Json, it's just
                    // convenient to use an existing Json serialization methods to serialize paths compatible with the
                    // C# library.
                    foreach (var item in g2.Paths)
                    {
                        if (item is not null)
                        {
                            sb ??= new StringBuilder();
                            sw ??= new StringWriter(sb);
                            jw ??= new JsonWriter(sw);

                            item.WriteJson(jw);

                            yield return EncodeAndCheck(sb.ToString());
                            // Cleared only after the yield, so the buffer is reused for the next
                            // path once the caller has taken the unit.
                            sb.Clear();
                        }
                        else
                        {
                            // A null path still takes up a unit, kept empty, so unit positions
                            // still match path positions.
                            yield return EncodeAndCheck(string.Empty);
                        }
                    }
                }
                else if (payloadGenerator is PayloadGeneratorChunks g3)
                {
                    foreach (var unit in g3.Chunks)
                    {
                        CheckPayload(unit.Span);
                        yield return unit;
                    }
                }
                else
                {
                    throw new NotImplementedException(payloadGenerator.GetType().ToString());
                }
            }
        }

        /// <summary>
        /// Each unit is preceded by a separator, and the whole response ends with EOT. The exchange
        /// name is not repeated.
        /// </summary>
        internal async IAsyncEnumerable<ReadOnlyMemory<byte>> MakeResponseAsync(
            IEnumerable<PayloadGenerator> payloadGenerators)
        {
            foreach (var payloadGenerator in payloadGenerators)
            {
                if (payloadGenerator is PayloadGeneratorStrings g1)
                {
                    foreach (var s in g1.Strings)
                    {
                        yield return RpcConstants.UnitSeparator;
                        yield return EncodeAndCheck(s);
                    }
                }
                else if (payloadGenerator is PayloadGeneratorChunks g3)
                {
                    // Every chunk of a chunk generator goes into one unit, so the chunks are
                    // joined without separators between them.
                    yield return RpcConstants.UnitSeparator;

                    foreach (var unit in g3.Chunks)
                    {
                        CheckPayload(unit.Span);
                        yield return unit;
                    }
                }
                else if (payloadGenerator is PayloadGeneratorChunksAsync g3Async)
                {
                    yield return RpcConstants.UnitSeparator;

                    await foreach (var unit in g3Async.GetChunkAsyncTasks)
                    {
                        CheckPayload(unit.Span);
                        yield return unit;
                    }
                }
                else if (payloadGenerator is PayloadGeneratorMaybeStringAsync g4)
                {
                    var s = await g4.GetMaybeStringTask;

                    if (s is null)
                    {
                        // A null result adds no unit at all, which is different from an empty
                        // string.
                        continue;
                    }

                    yield return RpcConstants.UnitSeparator;
                    yield return EncodeAndCheck(s);
                }
                else if (payloadGenerator is PayloadGeneratorPaths g2)
                {
                    var sb = new StringBuilder(64);
                    var sw = new StringWriter(sb);
                    var jw = new JsonWriter(sw);

                    // Yield each path as a separate unit. The content does not actually have to be Json, it's just
                    // convenient to use an existing Json serialization methods to serialize paths compatible with the
                    // C# library.
                    foreach (var item in g2.Paths)
                    {
                        // Here a null path yields a separator with no payload after it, giving an
                        // empty unit as in BuildUnits.
                        yield return RpcConstants.UnitSeparator;

                        if (item is not null)
                        {
                            sb.Clear();
                            item.WriteJson(jw);

                            var s = sb.ToString();
                            yield return EncodeAndCheck(s);
                        }
                    }
                }
                else if (payloadGenerator is PayloadGeneratorTask g5)
                {
                    // Only awaited so the work finishes before later units; it produces no output.
                    await g5.task;
                }
                else
                {
                    throw new NotImplementedException($"{payloadGenerator.GetType()}");
                }
            }

            yield return RpcConstants.EndOfText;
        }
    }
}
