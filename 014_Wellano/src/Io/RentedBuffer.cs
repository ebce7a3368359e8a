namespace Wellano.Io
{
    using System;
    using System.Buffers;

    /// <summary>
    /// An array of at least the asked length from the shared pool, seen as exactly that length;
    /// Dispose gives it back.
    /// </summary>
    public readonly struct RentedBuffer<T> : IDisposable
    {
        private readonly T[] array;
        private readonly int length;

        private RentedBuffer(T[] array, int length)
        {
            this.array = array;
            this.length = length;
        }

        public static RentedBuffer<T> Rent(int length) => new RentedBuffer<T>(ArrayPool<T>.Shared.Rent(length), length);

        public Span<T> Span => this.array.AsSpan(0, this.length);

        public Span<T> this[Range range] => this.Span[range];

        public Span<T> AsSpan() => this.Span;

        public Span<T> AsSpan(int start, int length) => this.Span.Slice(start, length);

        public Memory<T> AsMemory(int start, int length) => this.array.AsMemory(0, this.length).Slice(start, length);

        public void Dispose()
        {
            if (this.array is not null)
                ArrayPool<T>.Shared.Return(this.array);
        }
    }
}
