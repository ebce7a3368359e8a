/*
 * Turns a sequence of chunks into lines, split either at a Cr followed by Lf (SplitCrLf) or at
 * every Lf (SplitToken); both methods share one buffer and the previous element. A line that lies
 * wholly inside one chunk is yielded as a segment of that chunk's array, with no copy. Text after
 * the last line ending is appended to a ReadBuffer, and the next line ending joins it with the
 * start of the new chunk into a freshly allocated array. previous keeps the last element across
 * calls, so a Cr that ends one chunk pairs with an Lf that starts the next. Both split methods are
 * iterators: nothing runs, including the state updates, until enumeration starts.
 */
using System;
using System.Collections.Generic;

namespace Wellano.Common.Encoding
{
    public abstract class DataToLines<T>
        where T : unmanaged, IEquatable<T>
    {
        private static readonly ArraySegment<T> emptySegment = new ArraySegment<T>(Array.Empty<T>());

        private readonly ReadBuffer<T> readBuffer = new ReadBuffer<T>();

        /// <summary>
        /// Segment passed to the latest split call. GetRemaining reads from it and then clears it.
        /// </summary>
        private ArraySegment<T> currentSegment = emptySegment;

        /// <summary>
        /// Last element scanned, kept across chunks. It starts as default(T), which is '\0' for
        /// char.
        /// </summary>
        private T previous;

        /// <summary>
        /// Absolute index of the most recent line-ending Lf in currentSegment, or Offset − 1 when
        /// none was found.
        /// </summary>
        private int pointer;

        protected abstract T Cr { get; }

        protected abstract T Lf { get; }

        /// <summary>
        /// Size in bytes of one T, needed because Buffer.BlockCopy counts bytes, not elements.
        /// </summary>
        protected abstract int TokenSize { get; }

        public IEnumerable<ArraySegment<T>> SplitCrLf(ArraySegment<T> segment)
        {
            this.currentSegment = segment;
            this.pointer = checked(segment.Offset - 1);

            var count = segment.Count;
            if (count == 0)
            {
                yield break;
            }

            var input = segment.Array;
            var offset = segment.Offset;
            var chunkEnd = checked(offset + count - 1);
            var segmentStart = offset;

            for (var chunkIndex = offset; chunkEnd >= chunkIndex; chunkIndex = checked(chunkIndex + 1))
            {
                var item = input[chunkIndex];
                // Trace for "ab\r\ncd": at index 3, previous is '\r' and item is '\n'. The length
                // is 3 − 1 − 0 = 2, which yields "ab", and "cd" goes to the buffer.
                if (this.Cr.Equals(this.previous) && this.Lf.Equals(item))
                {
                    this.pointer = chunkIndex;

                    // The −1 drops the Cr. When the Lf sits at segmentStart, the Cr is not part of
                    // this portion, so the length is 0.
                    int segmentLength = (chunkIndex == segmentStart) ? 0 : checked(chunkIndex - 1 - segmentStart);

                    if (0 < this.readBuffer.ElementsCount)
                    {
                        var portion = new ArraySegment<T>(input, segmentStart, segmentLength);
                        this.readBuffer.CopyToBuffer(portion);

                        var bufferContent = this.readBuffer.Flush();
                        // A Cr that ended the previous chunk was buffered along with the line. It
                        // is trimmed here when the element at position Count − 1 of the flushed
                        // array equals previous. Example: "ab\r" followed by "\ncd" buffers
                        // "ab\r"; at index 0 the flushed "ab\r" becomes the line "ab".
                        T[] line = bufferContent.Count > 0 && bufferContent.Array[checked(bufferContent.Count - 1)].Equals(this.previous)
                            ? new T[checked(bufferContent.Count - 1)]
                            : new T[bufferContent.Count];

                        if (0 != line.Length)
                        {
                            // line.Length * TokenSize converts the element count into the byte
                            // count that BlockCopy expects.
                            Buffer.BlockCopy(bufferContent.Array, bufferContent.Offset, line, 0, checked(line.Length * this.TokenSize));
                        }

                        yield return new ArraySegment<T>(line);
                    }
                    else if (segmentLength > 0)
                    {
                        yield return new ArraySegment<T>(input, segmentStart, segmentLength);
                    }
                    else
                    {
                        // An empty line yields the shared empty segment rather than a zero-length
                        // view of input.
                        yield return emptySegment;
                    }

                    segmentStart = checked(chunkIndex + 1);
                }

                this.previous = item;
            }

            // Everything after the last line ending, such as the two elements "cd" above, is
            // copied into the buffer for the next chunk or for Flush.
            var count2 = checked(chunkEnd - segmentStart + 1);
            if (0 < count2)
            {
                var portion = new ArraySegment<T>(input, segmentStart, count2);
                this.readBuffer.CopyToBuffer(portion);
            }
        }

        public IEnumerable<ArraySegment<T>> SplitToken(ArraySegment<T> segment)
        {
            this.currentSegment = segment;
            this.pointer = checked(segment.Offset - 1);

            var count = segment.Count;
            if (count == 0)
            {
                yield break;
            }

            var input = segment.Array;
            var offset = segment.Offset;
            var chunkEnd = checked(offset + count - 1);
            var segmentStart = offset;

            for (var chunkIndex = offset; chunkEnd >= chunkIndex; chunkIndex = checked(chunkIndex + 1))
            {
                var item = input[chunkIndex];
                if (this.Lf.Equals(item))
                {
                    this.pointer = chunkIndex;

                    // Only Lf is matched and nothing is trimmed, so a preceding Cr stays in the
                    // line. The length is chunkIndex − segmentStart.
                    int chunkLength = (chunkIndex == 0 && segmentStart == 0) ? 0 : checked(chunkIndex - segmentStart);

                    if (0 < this.readBuffer.ElementsCount)
                    {
                        var portion = new ArraySegment<T>(input, segmentStart, chunkLength);
                        this.readBuffer.CopyToBuffer(portion);

                        var bufferContent = this.readBuffer.Flush();
                        var line = new T[bufferContent.Count];

                        if (0 != line.Length)
                        {
                            Buffer.BlockCopy(bufferContent.Array, bufferContent.Offset, line, 0, checked(line.Length * this.TokenSize));
                        }

                        yield return new ArraySegment<T>(line);
                    }
                    else if (chunkLength > 0)
                    {
                        yield return new ArraySegment<T>(input, segmentStart, chunkLength);
                    }
                    else
                    {
                        yield return emptySegment;
                    }

                    segmentStart = checked(chunkIndex + 1);
                }

                this.previous = item;
            }

            var count2 = checked(chunkEnd - segmentStart + 1);
            if (0 < count2)
            {
                var portion = new ArraySegment<T>(input, segmentStart, count2);
                this.readBuffer.CopyToBuffer(portion);
            }
        }

        /// <summary>
        /// Returns what the split methods buffered after their last line ending; it serves the end
        /// of input, when no further ending will arrive.
        /// </summary>
        public ArraySegment<T> Flush()
        {
            return this.readBuffer.Flush();
        }

        /// <summary>
        /// Returns the part of the latest segment after its last line ending, then clears
        /// currentSegment, so a second call gives an empty segment. Example: offset 10, count 6 and
        /// a last Lf at 13 give offset 14, count 2. Because the split methods are iterators, this
        /// reflects only a segment whose enumeration has already run.
        /// </summary>
        public ArraySegment<T> GetRemaining()
        {
            ArraySegment<T> result;

            if (this.currentSegment.Count > 0)
            {
                // If no line ending was found, pointer is one before the segment offset, so the
                // result starts at the segment offset.
                result = checked(new ArraySegment<T>(this.currentSegment.Array, this.pointer + 1, (this.currentSegment.Count + this.currentSegment.Offset) - (this.pointer + 1)));
                this.currentSegment = emptySegment;
            }
            else
            {
                result = emptySegment;
            }

            return result;
        }
    }
}
