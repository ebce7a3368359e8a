/*
 * SafeHandle that owns an SSPI credentials handle held in secHandle while the base handle stays
 * zero. IsInvalid reads secHandle, and ReleaseHandle frees the credentials and zeroes the handle.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Wellano.Net.Spnego {
	sealed class SafeFreeCredentials : SafeHandle {
		internal SecHandle secHandle;
		SafeFreeCredentials(SecHandle handle) : base(System.IntPtr.Zero, true) {
			secHandle = handle;
		}
		public override bool IsInvalid {
			get {
				return IsClosed || secHandle.IsZero;
			}
		}
		public static SafeFreeCredentials AcquireCredentialsHandle(string package, CredentialUse use) {
			// Asks the named package for credentials with no principal name or authentication
			// data. The credentials' expiry is discarded, and any status other than Ok throws
			// Win32Exception.
			SecurityStatus status = NativeMethods.AcquireCredentialsHandle(null, package, use, System.IntPtr.Zero, System.IntPtr.Zero, System.IntPtr.Zero, System.IntPtr.Zero, out SecHandle secHandle, out long timestamp);
			if (status != SecurityStatus.Ok) throw new Win32Exception((int)status);
			return new SafeFreeCredentials(secHandle);
		}
		protected override bool ReleaseHandle() {
			SecurityStatus status = NativeMethods.FreeCredentialsHandle(ref secHandle);
			secHandle.Invalidate();
			return status == SecurityStatus.Ok;
		}
	}
}
