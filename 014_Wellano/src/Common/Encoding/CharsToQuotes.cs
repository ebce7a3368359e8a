/*
 * Splits chars that arrive in chunks at each double quote, alternating between segments outside
 * and inside quotes; the quoted state carries from one chunk to the next. The caller calls Feed
 * with a chunk, then calls NextSegment repeatedly, reading Segment and State after each call. This
 * continues until State becomes NonQuoteNeedsData or QuoteNeedsData, and only then may the next
 * chunk be fed. Segments point into the fed array without copying, and the quote chars are never
 * part of a segment. Two adjacent quotes yield an empty segment and flip the state twice; they are
 * given no other meaning.
 */
using System;

namespace Wellano.Common.Encoding
{
    public class CharsToQuotes
    {
        private static readonly ArraySegment<char> emptySegment = new ArraySegment<char>(Array.Empty<char>());

        /// <summary>
        /// Chunk-relative index of the first char not yet returned. It steps past each quote and,
        /// at chunk end, moves to Count + 1.
        /// </summary>
        private int segmentStart;

        private ArraySegment<char> chunk = emptySegment;
        /// <summary>
        /// Result of the last NextSegment call. It refers to the fed array, so it is only
        /// meaningful while the caller leaves that array unchanged.
        /// </summary>
        public ArraySegment<char> Segment = emptySegment;

        public QuotationState State { get; private set; }

        /// <summary>
        /// Feeds the next chunk and transitions the state to ready to read that chunk.
        /// </summary>
        public void Feed(ArraySegment<char> nextChunk)
        {
            if (nextChunk.Array == null)
            {
                throw new ArgumentException("The underlying array of the segment must not be null.");
            }

            // Refuses a new chunk while chars of the current one remain unread. Example: after
            // "a\"" yields "a", segmentStart is 2 and Count is 2, so this check passes, but State
            // is still NonQuoteEnd and the switch below throws. One more NextSegment returns an
            // empty quoted segment and moves to QuoteNeedsData, after which Feed is accepted.
            if (this.chunk.Count > this.segmentStart)
            {
                throw new InvalidOperationException("Current chunk has not been fully processed yet");
            }

            this.State = this.State switch
            {
                QuotationState.NonQuoteNeedsData => QuotationState.NonQuote,
                QuotationState.QuoteNeedsData => QuotationState.Quote,
                _ => throw new InvalidOperationException($"Cannot accept next chunk in {this.State}"),
            };

            this.chunk = nextChunk;
            this.segmentStart = 0;
        }

        /// <summary>
        /// The End states flip to the other side of the quote. NonQuote or Quote without a
        /// preceding End state is only reached right after Feed, so segmentStart must still be 0.
        /// The NeedsData states fall to default and throw until Feed is called.
        /// </summary>
        private void PrepareNextSegment()
        {
            switch (this.State)
            {
                case QuotationState.NonQuoteEnd:
                    this.State = QuotationState.Quote;
                    break;
                case QuotationState.QuoteEnd:
                    this.State = QuotationState.NonQuote;
                    break;
                case QuotationState.NonQuote:
                case QuotationState.Quote:
                    if (0 != this.segmentStart)
                    {
                        throw new InvalidOperationException($"{this.State} requires fresh chunk");
                    }

                    break;
                default:
                    throw new InvalidOperationException($"Cannot transition from {this.State}");
            }
        }

        private void UpdateSegment(int segmentEnd)
        {
            // Advancing by count + 1 steps over the quote that ended the segment. At chunk end it
            // leaves segmentStart one past Count, which is what lets Feed accept the next chunk.
            var count = checked(segmentEnd - this.segmentStart);
            // segmentStart is relative to the chunk, so the chunk offset is added to get the
            // absolute array index.
            this.Segment = new ArraySegment<char>(this.chunk.Array, checked(this.chunk.Offset + this.segmentStart), count);
            this.segmentStart = checked(this.segmentStart + count + 1);
        }

        private void FinalizeChunk()
        {
            this.State = this.State switch
            {
                QuotationState.NonQuote => QuotationState.NonQuoteNeedsData,
                QuotationState.Quote => QuotationState.QuoteNeedsData,
                _ => throw new InvalidOperationException($"Cannot transition from {this.State}"),
            };

            this.UpdateSegment(this.chunk.Count);
        }

        /// <summary>
        /// Trace for the chunk a"b"c: the first call yields "a" with NonQuoteEnd, the second "b"
        /// with QuoteEnd, and the third "c" with NonQuoteNeedsData.
        /// </summary>
        public void NextSegment()
        {
            this.PrepareNextSegment();

            var offset = this.chunk.Offset;
            var chunkCount = this.chunk.Count;
            var chunkEnd = checked(offset + chunkCount);

            var array = this.chunk.Array;
            // The scan works in absolute array indexes starting at segmentStart + Offset. The
            // quote position is converted back to a chunk-relative index before UpdateSegment.
            for (int i = checked(this.segmentStart + offset); chunkEnd > i; i = checked(i + 1))
            {
                if ('"' == array[i])
                {
                    this.State = this.State switch
                    {
                        QuotationState.NonQuote => QuotationState.NonQuoteEnd,
                        QuotationState.Quote => QuotationState.QuoteEnd,
                        _ => throw new InvalidOperationException($"Cannot transition from {this.State}"),
                    };

                    this.UpdateSegment(checked(i - offset));
                    return;
                }
            }

            this.FinalizeChunk();
        }
    }
}
