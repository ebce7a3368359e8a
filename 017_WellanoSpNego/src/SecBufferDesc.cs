using System.Runtime.InteropServices;

namespace Wellano.SpNego
{
    /// <summary>
    /// <para>
    /// The SecBufferDesc structure describes a buffer allocated by a transport application
    /// to pass to the Security Support Provider (SSP) in ANSI and Unicode functions that
    /// manipulate a context.
    /// </para>
    /// </summary>
    /// <remarks>
    /// <para>
    /// Most of the security functions that manipulate context deal with SecBuffer messages
    /// from client to server, server to client, or both. Server and client310security
    /// providers package (SSP) provide and use buffers to communicate.
    /// </para>
    /// <para>
    /// The authentication information is encapsulated by the SecBuffer structure.
    /// All functions that change a security context use this structure.
    /// </para>
    /// <para>
    /// When using the Kerberos security package, some flags and related structures are
    /// ignored. The Kerberos service does not use confidentiality or replay detection,
    /// nor does it support message ordering.
    /// </para>
    /// </remarks>
    /// <seealso cref="SecBuffer" />
    [StructLayout(LayoutKind.Sequential)]
    internal struct SecBufferDesc : IDisposable
    {
        /// <summary>
        /// <para>Version number.</para>
        /// </summary>
        public uint ulVersion;

        /// <summary>
        /// <para>Number of buffers.</para>
        /// </summary>
        public uint cBuffers;

        /// <summary>
        /// <para>Pointer to an array of SecBuffer structures.</para>
        /// </summary>
        public nint pBuffers;

        /// <summary>
        /// Pins a boxed copy of the single SecBuffer so pBuffers can point at it as a one-element
        /// array.
        /// </summary>
        private GCHandle bufferGcHandle;
        /// <summary>
        /// Kept so Dispose can release the pin on the data array; the boxed copy pinned above holds
        /// the same array address.
        /// </summary>
        private SecBuffer buffer;

        /// <summary>
        /// <para>
        /// The SecBufferDesc structure describes a buffer allocated by a
        /// transport application to pass to the Security Support Provider (SSP)
        /// in ANSI and Unicode functions that manipulate a context.
        /// </para>
        /// </summary>
        public SecBufferDesc(int size)
        {
            ulVersion = 0;
            cBuffers = 1;
            // The output buffer is allocated at the package's maximum token size so any token the
            // package writes fits without reallocation.
            buffer = new SecBuffer(new byte[size]);

            // GCHandle.Alloc boxes the struct, so pBuffers points at the boxed copy; a byte count
            // written back by native code lands there, not in the buffer field, which is why Copy
            // reads through pBuffers.
            bufferGcHandle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            pBuffers = bufferGcHandle.AddrOfPinnedObject();
        }

        /// <summary>
        /// <para>
        /// The SecBufferDesc structure describes a buffer allocated by a transport application
        /// to pass to the Security Support Provider (SSP) in ANSI and Unicode functions that
        /// manipulate a context.
        /// </para>
        /// </summary>
        public SecBufferDesc(byte[] data)
        {
            ulVersion = 0;
            cBuffers = 1;
            buffer = new SecBuffer(data);

            bufferGcHandle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            pBuffers = bufferGcHandle.AddrOfPinnedObject();
        }

        /// <summary>
        /// <para>
        /// Generates an array containing a copy of the token.
        /// </para>
        /// </summary>
        public byte[] Copy()
        {
            // Returns null when there is nothing to read, so callers can receive null instead of
            // an empty array.
            if (pBuffers == IntPtr.Zero || cBuffers == 0)
            {
                return null;
            }

            if (cBuffers == 1)
            {
                // Reads the buffer back from the pinned copy to pick up the byte count the native
                // call wrote, which may be smaller than the allocated size.
                SecBuffer oneBuff = Marshal.PtrToStructure<SecBuffer>(pBuffers);

                // A count of zero means no token was produced on this step, for example when the
                // handshake finished without a reply.
                if (oneBuff.cbBuffer <= 0)
                {
                    return null;
                }

                byte[] bytes = new byte[oneBuff.cbBuffer];
                Marshal.Copy(oneBuff.pvBuffer, bytes, 0, oneBuff.cbBuffer);

                return bytes;
            }

            // For several buffers, the tokens are joined in order into one array; for example
            // sizes 10 and 6 give a 16-byte result with the second at offset 10.
            var count = 0;
            var ptr = pBuffers;
            var thunks = new SecBuffer[cBuffers];

            for (var index = 0; index < cBuffers; index++)
            {
                thunks[index] = Marshal.PtrToStructure<SecBuffer>(ptr);
                // Advances by the managed size of SecBuffer; this matches the native stride only
                // because the layout is sequential.
                ptr += Marshal.SizeOf<SecBuffer>();
                count += thunks[index].cbBuffer;
            }

            var buffer = new byte[count];
            var offset = 0;

            for (var index = 0; index < cBuffers; index++)
            {
                Marshal.Copy(thunks[index].pvBuffer, buffer, offset, thunks[index].cbBuffer);
                offset += thunks[index].cbBuffer;
            }

            return buffer;
        }

        /// <summary>
        /// <para>Releases all unmanaged resources.</para>
        /// </summary>
        public void Dispose()
        {
            // Releases the pin on the data array first, then the pin on the boxed descriptor
            // entry.
            buffer.Dispose();

            if (bufferGcHandle.IsAllocated)
            {
                bufferGcHandle.Free();
            }
        }
    }
}
