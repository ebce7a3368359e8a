using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Wellano.SpNego
{
    /// <summary>
    /// <para>
    /// Represents a handle to the credentials of a security principal.
    /// </para>
    /// </summary>
    /// <seealso cref="System.Runtime.InteropServices.SafeHandle" />
    internal sealed class SafeFreeCredentials : SafeHandle
    {
        internal SecHandle secHandle;

        /// <summary>
        /// Private so the only way to get an instance is AcquireCredentialsHandle, which checks the
        /// status first.
        /// </summary>
        private SafeFreeCredentials(SecHandle handle)
            : base(IntPtr.Zero, true)
        {
            secHandle = handle;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is invalid.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is invalid; otherwise, <c>false</c>.
        /// </value>
        public override bool IsInvalid => IsClosed || secHandle.IsZero;

        /// <summary>
        /// <para>
        /// Acquires a handle to pre-existing credentials of a security principal.
        /// </para>
        /// </summary>
        /// <param name="package">Name of the security package.</param>
        /// <param name="use">Credential use.</param>
        public static SafeFreeCredentials AcquireCredentialsHandle(
            string package,
            CredentialUse use
        )
        {
            // No principal, logon id or auth data is passed, so the credentials are those of the
            // current process or thread account.
            var res = NativeMethods.AcquireCredentialsHandle(
                null!,
                package,
                use,
                IntPtr.Zero,
                IntPtr.Zero,
                IntPtr.Zero,
                IntPtr.Zero,
                out SecHandle handle,
                out long expiry
            );

            // A failed acquisition throws rather than returning an empty handle, so callers never
            // hold an invalid credential from here.
            if(res != SecurityStatus.Ok)
            {
                throw new Win32Exception(unchecked((int)res));
            }

            return new SafeFreeCredentials(handle);
        }

        /// <summary>
        /// <para>
        /// Deletes a client-side credential.
        /// </para>
        /// </summary>
        protected override bool ReleaseHandle()
        {
            // Clears the handle after freeing it, so IsInvalid reports true from then on.
            var result = NativeMethods.FreeCredentialsHandle(ref secHandle);
            secHandle.Invalidate();

            return result == SecurityStatus.Ok;
        }
    }
}
