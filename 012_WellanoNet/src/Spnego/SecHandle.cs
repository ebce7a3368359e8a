/*
 * Two-pointer SSPI handle; both fields zero means no handle has been created yet.
 */
using System;

namespace Wellano.Net.Spnego {
	struct SecHandle {
		public IntPtr Lower;
		public IntPtr Upper;
		public bool IsZero {
			get {
				return Lower == IntPtr.Zero && Upper == IntPtr.Zero;
			}
		}
		public void Invalidate() {
			Lower = IntPtr.Zero;
			Upper = IntPtr.Zero;
		}
	}
}
