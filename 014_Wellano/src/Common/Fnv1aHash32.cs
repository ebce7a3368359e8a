/*
 * Computes 32-bit FNV-1a hashes of streams, strings and byte segments. This class supplies the
 * standard offset basis, the prime and the per-byte step, and the shared Fnv1aHashBase drives the
 * reading.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Wellano.Common
{
    public sealed class Fnv1aHash32 : Fnv1aHashBase<uint>
    {
        protected override uint OffsetBasis => 2166136261;

        protected override uint FnvPrime => 16777619;

        protected override void Append(in byte value)
        {
            // Each byte is XORed into the running value before the multiplication by the prime,
            // which is the FNV-1a order.
            Current = (Current ^ value) * FnvPrime;
        }

        /// <summary>
        /// Every static helper creates a fresh instance, so no hash carries state over from an
        /// earlier call.
        /// </summary>
        public static async Task<uint> CalculateAsync(Func<Task<ArraySegment<byte>>> readAsync)
        {
            var hash32 = new Fnv1aHash32();
            return await hash32.GetHash(readAsync);
        }

        public static async Task<uint> CalculateAsync(Stream stream, CancellationToken ct)
        {
            var hash32 = new Fnv1aHash32();
            return await hash32.GetHash(stream, ct);
        }

        public static uint Calculate(in Stream streamContent)
        {
            var hash32 = new Fnv1aHash32();
            return hash32.GetHash(in streamContent);
        }

        public static uint Calculate(in string text)
        {
            var hash32 = new Fnv1aHash32();
            return hash32.GetHash(in text);
        }

        public static uint Calculate(ArraySegment<byte> bytes)
        {
            var hash32 = new Fnv1aHash32();
            return hash32.GetHash(in bytes);
        }
    }
}
