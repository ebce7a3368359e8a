/*
 * Holds a chunk type together with its bytes, and only code inside this assembly can create one.
 */
using System;
using Wellano.Common.Encoding;

namespace Wellano.Rpc
{
    public readonly struct Chunk
    {
        public readonly ChunkType Type;
        public readonly ReadOnlyMemory<byte> Bytes;

        internal Chunk(ChunkType type, ReadOnlyMemory<byte> bytes)
        {
            Type = type;
            Bytes = bytes;
        }
    }
}
