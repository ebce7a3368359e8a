/*
 * Describes one token buffer for SSPI calls. The constructor pins the byte array so pvBuffer stays
 * valid during native calls, and Dispose unpins it once and clears the pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace Wellano.Net.Spnego {
	struct SecBuffer : IDisposable {
		public int cbBuffer;
		public SecBufferType BufferType;
		public IntPtr pvBuffer;
		GCHandle bufferGcHandle;
		public SecBuffer(byte[] data) {
			cbBuffer = data.Length;
			BufferType = SecBufferType.Token;
			bufferGcHandle = GCHandle.Alloc(data, GCHandleType.Pinned);
			pvBuffer = bufferGcHandle.AddrOfPinnedObject();
		}
		public void Dispose() {
			if(bufferGcHandle.IsAllocated) {
				bufferGcHandle.Free();
				pvBuffer = IntPtr.Zero;
			}
		}
	}
}
