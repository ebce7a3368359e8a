/*
 * Builds a one-buffer descriptor for SSPI calls, either an empty output buffer of a given size or
 * one over input data, and reads the result back. The SecBuffer is boxed and pinned, and pBuffers
 * points at that box. Lengths written by native code therefore land there and not in the buffer
 * field.
 */
using System;
using System.Runtime.InteropServices;

namespace Wellano.Net.Spnego {
	struct SecBufferDesc : IDisposable {
		public uint ulVersion;
		public uint cBuffers;
		public IntPtr pBuffers;
		GCHandle bufferGcHandle;
		SecBuffer buffer;
		public SecBufferDesc(int size) {
			ulVersion = 0;
			cBuffers = 1;
			buffer = new SecBuffer(new byte[size]);
			bufferGcHandle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
			pBuffers = bufferGcHandle.AddrOfPinnedObject();
		}
		public SecBufferDesc(byte[] data) {
			ulVersion = 0;
			cBuffers = 1;
			buffer = new SecBuffer(data);
			bufferGcHandle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
			pBuffers = bufferGcHandle.AddrOfPinnedObject();
		}
		public byte[] Copy() {
			// Copy reads the pinned buffer descriptions back, so it sees the length the native
			// call wrote. It returns null when there are no descriptors or a single buffer is
			// empty.
			if(pBuffers == IntPtr.Zero || cBuffers == 0) return null;
			if(cBuffers == 1) {
				SecBuffer oneBuffer = Marshal.PtrToStructure<SecBuffer>(pBuffers);
				if(oneBuffer.cbBuffer <= 0) return null;
				byte[] bufferCopy = new byte[oneBuffer.cbBuffer];
				Marshal.Copy(oneBuffer.pvBuffer, bufferCopy, 0, oneBuffer.cbBuffer);
				return bufferCopy;
			} else {
				// Concatenates the buffers in order; for example, lengths 10 and 5 give a 15-byte
				// array with the second buffer at offset 10.
				int totalBytes = 0;
				IntPtr pointer = pBuffers;
				SecBuffer[] buffers = new SecBuffer[cBuffers];
				for(int i = 0; i < cBuffers; i = checked(i + 1)) {
					buffers[i] = Marshal.PtrToStructure<SecBuffer>(pointer);
					pointer += Marshal.SizeOf<SecBuffer>();
					totalBytes = checked(totalBytes + buffers[i].cbBuffer);
				}
				byte[] buffer = new byte[totalBytes];
				int destOffset = 0;
				for(int i = 0; i < cBuffers; i = checked(i + 1)) {
					Marshal.Copy(buffers[i].pvBuffer, buffer, destOffset, buffers[i].cbBuffer);
					destOffset = checked(destOffset + buffers[i].cbBuffer);
				}
				return buffer;
			}
		}
		public void Dispose() {
			// Unpins the data array first, then the boxed descriptor.
			buffer.Dispose();
			if(bufferGcHandle.IsAllocated) bufferGcHandle.Free();
		}
	}
}
