using System;
using System.Collections.Generic;

namespace Wellano.Common
{
    /// <summary>
    /// Collects bytes into chunks of a fixed size. Each chunk handed out, and the rest that Flush
    /// hands out, shares the one buffer, so it is valid only until the next call.
    /// </summary>
    public sealed class WriteBuffer
    {
        private readonly byte[] buffer;
        private int count;

        public WriteBuffer(int capacity = 8192)
        {
            this.buffer = new byte[capacity];
        }

        /// <summary>
        /// Yields each chunk that fills up; what is left stays collected for the next call or for
        /// Flush.
        /// </summary>
        public IEnumerable<ArraySegment<byte>> SplitOrCollect(ArraySegment<byte> data)
        {
            var offset = data.Offset;
            var left = data.Count;
            while (0 < left)
            {
                var n = Math.Min(left, this.buffer.Length - this.count);
                Buffer.BlockCopy(data.Array!, offset, this.buffer, this.count, n);
                this.count += n;
                offset += n;
                left -= n;
                if (this.count == this.buffer.Length)
                {
                    this.count = 0;
                    yield return new ArraySegment<byte>(this.buffer);
                }
            }
        }

        public ArraySegment<byte> Flush()
        {
            var rest = new ArraySegment<byte>(this.buffer, 0, this.count);
            this.count = 0;
            return rest;
        }
    }
}
