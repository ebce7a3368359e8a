using System.Runtime.InteropServices;

namespace Wellano.SpNego
{
    /// <summary>
    /// <para>
    /// Represents a security context.
    /// </para>
    /// </summary>
    /// <seealso cref="System.Runtime.InteropServices.SafeHandle" />
    internal sealed class SafeDeleteContext : SafeHandle
    {
        internal SecHandle secHandle;
        /// <summary>
        /// A context is invalid once closed or while its handle is still empty, so the release step
        /// is skipped for a context that never started.
        /// </summary>
        public override bool IsInvalid => IsClosed || secHandle.IsZero;

        /// <summary>
        /// <para>
        /// Initializes a new instance of the <see cref="SafeDeleteContext" /> class.
        /// </para>
        /// </summary>
        internal SafeDeleteContext()
            : base(IntPtr.Zero, true)
        {
            secHandle = new SecHandle();
        }

        /// <summary>
        /// <para>
        /// Deletes a security context. It is safe to call even in a partially formed state.
        /// </para>
        /// </summary>
        protected override bool ReleaseHandle()
        {
            // The handle is cleared after deletion whatever the status, so it is never released
            // twice.
            var status = NativeMethods.DeleteSecurityContext(ref secHandle);
            secHandle.Invalidate();

            return status == SecurityStatus.Ok;
        }
    }
}
