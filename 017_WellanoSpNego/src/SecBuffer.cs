using System.Runtime.InteropServices;

namespace Wellano.SpNego
{
    /// <summary>
    /// <para>
    /// The SecBuffer structure describes a buffer allocated by a transport applications to pass to
    /// a security provider package(SSP) in ANSI and Unicode functions that manipulate a context.
    /// </para>
    /// </summary>
    /// <remarks>
    /// <para>
    /// Most of the security functions that manipulate context deal with SecBuffer messages
    /// from client to server, server to client, or both. Server and client310security
    /// providers package (SSP) provide and use buffers to communicate.
    /// </para>
    /// <para>All functions that change a security context use this structure.</para>
    /// <para>
    /// When using the Kerberos security package, some flags and related structures
    /// are ignored. The Kerberos service does not use confidentiality or replay
    /// detection, nor does it support message ordering.
    /// </para>
    /// </remarks>
    [StructLayout(LayoutKind.Sequential)]
    internal struct SecBuffer : IDisposable
    {
        /// <summary>
        /// <para>
        /// Count of bytes in the pvBuffer member. Set to zero on output if
        /// no message is being returned.
        /// </para>
        /// </summary>
        public int cbBuffer;

        /// <summary>
        /// <para>
        /// The kind of buffer described by this structure. This member can be one
        /// of the following standard values or a combination of one standard value and the
        /// SECBUFFER_ATTRCOUNT, SECBUFFER_READONLY, SECBUFFER_READONLY_WITH_CHECKSUM
        /// and SECBUFFER_RESERVED flags.
        /// </para>
        /// </summary>
        public SecBufferType BufferType;

        /// <summary>
        /// <para>Pointer to a buffer.</para>
        /// </summary>
        public nint pvBuffer;

        /// <summary>
        /// Holds the pin on the caller's byte array so the address stored in pvBuffer stays valid
        /// while native code reads or writes it.
        /// </summary>
        private GCHandle bufferGcHandle;

        /// <summary>
        /// <para>
        /// The SecBuffer structure describes a buffer allocated by
        /// a transport applications to pass to a security provider package
        /// (SSP) in ANSI and Unicode functions that manipulate a context.
        /// </para>
        /// </summary>
        public SecBuffer(byte[] data)
        {
            // The native side sees exactly the array length; a zero-length array gives a token
            // buffer of size zero.
            cbBuffer = data.Length;
            BufferType = SecBufferType.Token;
            // Pinning keeps the garbage collector from moving the array while native code holds
            // its address; it must be freed by Dispose or the array stays pinned.
            bufferGcHandle = GCHandle.Alloc(data, GCHandleType.Pinned);
            pvBuffer = bufferGcHandle.AddrOfPinnedObject();
        }

        /// <summary>
        /// <para>Releases all unmanaged resources.</para>
        /// </summary>
        public void Dispose()
        {
            // The check makes Dispose safe to call twice and safe on a default-constructed value
            // that never pinned anything.
            if (bufferGcHandle.IsAllocated)
            {
                bufferGcHandle.Free();
                pvBuffer = IntPtr.Zero;
            }
        }
    }
}
