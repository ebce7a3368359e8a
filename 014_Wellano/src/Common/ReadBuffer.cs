/*
 * Collects unmanaged elements into one growing array, appended one at a time or a segment at a
 * time, and hands them back with Flush. Both append paths grow capacity to twice the required
 * count and copy the kept elements by byte count. Flush resets the count but keeps the array, so
 * appends after a flush reuse it from the start.
 */
namespace Wellano.Common
{
    using System;

    /// <summary>
    /// A buffer of elements.
    /// </summary>
    public sealed class ReadBuffer<T>where T : unmanaged
    {
        /// <summary>
        /// Byte size of one element; Buffer.BlockCopy takes byte offsets and counts, so element
        /// counts are multiplied by this.
        /// </summary>
        readonly int elementSize = System.Runtime.CompilerServices.Unsafe.SizeOf<T>();

        /// <summary>
        /// Starts with length zero, so the first append always allocates.
        /// </summary>
        T[]? elements = Array.Empty<T>();

        /// <summary>
        /// Gets the elements count.
        /// </summary>
        /// <value>
        /// The available size.
        /// </value>
        public int ElementsCount { get; private set; }

        /// <summary>
        /// Copies an element into the buffer.
        /// </summary>
        /// <param name="element">The element.</param>
        public void CopyToBuffer(T element)
        {
            int requiredCount = checked(this.ElementsCount + 1);
            this.CheckLength(requiredCount);
            this.elements![this.ElementsCount] = element;
            this.ElementsCount = requiredCount;
        }

        /// <summary>
        /// Copies a read chunk into the buffer.
        /// </summary>
        /// <param name="chunk">The chunk.</param>
        public void CopyToBuffer(in ArraySegment<T> chunk)
        {
            var chunkArray = chunk.Array;
            // A default segment has no array and adds nothing.
            if (chunkArray is null)
                return;

            int chunkOffset = chunk.Offset, chunkCount = chunk.Count, requiredCount = checked(this.ElementsCount + chunkCount);
            if (this.elements!.Length < requiredCount)
            {
                // Doubling the required count, not the old length: with 2 slots full and a
                // 3-element chunk, required 5 gives 10 slots.
                var increasedElements = new T[checked(requiredCount * 2)];
                Buffer.BlockCopy(this.elements, 0, increasedElements, 0, checked(this.ElementsCount * this.elementSize));
                this.elements = increasedElements;
            }

            // Writes the chunk right after the existing elements, e.g. int elements, 3 held:
            // destination byte offset 12.
            Buffer.BlockCopy(
                chunkArray,
                checked(chunkOffset * this.elementSize),
                this.elements,
                checked(this.ElementsCount * this.elementSize),
                checked(chunkCount * this.elementSize));
            this.ElementsCount = requiredCount;
        }

        void CheckLength(int requiredElementsCount)
        {
            if (this.elements!.Length < requiredElementsCount)
            {
                var increasedElements = new T[checked(requiredElementsCount * 2)];
                Buffer.BlockCopy(this.elements, 0, increasedElements, 0, checked(this.ElementsCount * this.elementSize));
                this.elements = increasedElements;
            }
        }

        /// <summary>
        /// Flushes the buffer.
        /// </summary>
        /// <returns>The elements without the consumed.</returns>
        public ArraySegment<T> Flush()
        {
            // The segment shares the internal array, so it is valid only until the next append
            // overwrites it.
            var chunk = new ArraySegment<T>(this.elements!, 0, this.ElementsCount);
            this.ElementsCount = 0;
            return chunk;
        }
    }
}
