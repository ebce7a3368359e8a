namespace Wellano.Io
{
    using System;

    /// <summary>
    /// A growing buffer of elements that refuses to grow beyond its maximum count. The spans and
    /// memory it hands out share its array, so they hold only until the next push.
    /// </summary>
    public sealed class DynSizeBuffer<T>
    {
        private readonly int maxCount;
        private T[] elements = Array.Empty<T>();

        public DynSizeBuffer(int maxCount)
        {
            this.maxCount = maxCount;
        }

        public int Count { get; private set; }

        /// <summary>
        /// The elements held.
        /// </summary>
        public Span<T> Inner => this.elements.AsSpan(0, this.Count);

        public Memory<T> GetInner() => this.elements.AsMemory(0, this.Count);

        public void Push(T element)
        {
            this.Reserve(1);
            this.elements[this.Count++] = element;
        }

        public void PushSlice(ReadOnlySpan<T> slice)
        {
            this.Reserve(slice.Length);
            slice.CopyTo(this.elements.AsSpan(this.Count));
            this.Count += slice.Length;
        }

        public void Clear() => this.Count = 0;

        /// <summary>
        /// Hands out the elements held and empties the buffer.
        /// </summary>
        public Span<T> Flush()
        {
            var held = this.Inner;
            this.Count = 0;
            return held;
        }

        private void Reserve(int more)
        {
            var required = checked(this.Count + more);
            if (this.maxCount < required)
                throw new InsufficientMemoryException($"Buffer limit of {this.maxCount} elements exceeded");
            if (this.elements.Length < required)
            {
                var grown = new T[Math.Min(this.maxCount, Math.Max(required, checked(this.elements.Length * 2)))];
                this.Inner.CopyTo(grown);
                this.elements = grown;
            }
        }
    }
}
