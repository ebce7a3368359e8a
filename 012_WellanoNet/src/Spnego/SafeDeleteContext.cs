/*
 * SafeHandle that owns an SSPI security context held in secHandle while the base handle stays
 * zero. IsInvalid checks secHandle, so release runs only once a context exists; ReleaseHandle
 * deletes it and zeroes the handle.
 */
using System.Runtime.InteropServices;

namespace Wellano.Net.Spnego {
	sealed class SafeDeleteContext : SafeHandle {
		internal SecHandle secHandle;
		public override bool IsInvalid {
			get {
				return IsClosed || secHandle.IsZero;
			}
		}
		internal SafeDeleteContext() : base(System.IntPtr.Zero, true) {
			secHandle = new SecHandle();
		}
		protected override bool ReleaseHandle() {
			SecurityStatus status = NativeMethods.DeleteSecurityContext(ref secHandle);
			secHandle.Invalidate();
			return status == SecurityStatus.Ok;
		}
	}
}
