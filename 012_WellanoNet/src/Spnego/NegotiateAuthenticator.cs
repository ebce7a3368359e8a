/*
 * Wraps the Windows SSPI calls for one authentication exchange, either as a Kerberos client or as
 * a Negotiate server. Each call acquires credentials if needed, sizes the output buffer from the
 * package's maximum token and passes the peer's token to InitializeSecurityContext or
 * AcceptSecurityContext. It then returns the token to send back. Continue stays true while the
 * package asks for another round. When the server side reaches Ok, the client's identity,
 * requested SPN and expiry are read from the context. A failed round discards the context, so the
 * next call starts a new exchange.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace Wellano.Net.Spnego {
	public sealed class NegotiateAuthenticator : IDisposable {
		public bool Authenticated => Identity?.IsAuthenticated == true;
		public bool Continue {
			get;
			private set;
		}
		public WindowsIdentity Identity {
			get;
			private set;
		}
		public string Spn {
			get;
			private set;
		}
		public DateTime Expiry {
			get;
			private set;
		}
		public bool IsExpired {
			get {
				// Expiry stays DateTime.MinValue until a server exchange completes, so IsExpired
				// is true before that and on the client side, where Expiry is never set.
				return DateTime.Now > Expiry;
			}
		}
		CredentialUse direction;
		string package;
		int maxTokenSize;
		SafeDeleteContext context = new SafeDeleteContext();
		SafeFreeCredentials credentials;
		/// <summary>
		/// FILETIME written by AcceptSecurityContext; it becomes Expiry only when the exchange
		/// returns Ok.
		/// </summary>
		long expiryTimestamp;
		bool disposed;
		const int accessTokenContextAttribute = (int)ContextAttribute.AccessToken;
		/// <summary>
		/// Passed to QueryContextAttributes to read back the SPN the client named.
		/// </summary>
		const int clientSpecifiedTargetContextAttribute = 27;
		/// <summary>
		/// The same flags are requested on both the client side and the server side.
		/// </summary>
		const ContextFlags contextFlags = ContextFlags.MutualAuthentication | ContextFlags.Connection;
		/// <summary>
		/// Upper bound for the FILETIME to DateTime conversion in AuthenticateAsServer.
		/// </summary>
		static readonly long maxFileTime = DateTime.MaxValue.ToFileTime();
		public byte[] AuthenticateAsClient(string spn) {
			return AuthenticateAsClient(spn, new byte[0]);
		}
		public byte[] AuthenticateAsClient(string spn, byte[] blob) {
			// After a server call on this instance, client calls throw. The direction is set
			// before credentials are acquired, because acquiring them reads it.
			if(direction == CredentialUse.Inbound) throw new NotSupportedException("This instance is already authenticating as server");
			SecurityStatus statusCode;
			direction = CredentialUse.Outbound;
			package = SecPkgInfo.kerberosPackageName;
			RefreshCredentials();
			// A null token is treated as empty; on the first round no token is sent at all, see
			// InitializeSecurityContext.
			statusCode = InitializeSecurityContext(spn, blob ?? new byte[0], out byte[] response);
			Continue = statusCode == SecurityStatus.ContinueNeeded;
			switch (statusCode) {
				case SecurityStatus.Ok:
				case SecurityStatus.ContinueNeeded:
					return response;
				default:
					// After a failed attempt to authenticate, reset state.
					context.Dispose();
					context = new SafeDeleteContext();
					throw new Win32Exception((int)statusCode);
			}
		}
		public byte[] AuthenticateAsServer(byte[] blob) {
			if(direction == CredentialUse.Outbound) throw new NotSupportedException("This instance is already authenticating as client");
			SecurityStatus statusCode;
			direction = CredentialUse.Inbound;
			package = SecPkgInfo.negotiatePackageName;
			RefreshCredentials();
			statusCode = AcceptSecurityContext(blob, out byte[] response);
			Continue = statusCode == SecurityStatus.ContinueNeeded;
			switch (statusCode) {
				case SecurityStatus.Ok:
				case SecurityStatus.ContinueNeeded:
					// On Ok the context is complete: identity, SPN and expiry are read from it,
					// with expiry clamped to DateTime.MaxValue because DateTime.FromFileTime
					// throws for larger values.
					if (statusCode == SecurityStatus.Ok) {
						Identity = GetUserIdentity();
						Spn = GetSpecifiedServicePrincipleName();

						// Note: It is possible to get a successful response from
						//		 AcceptSecurityContext but still have
						//		 expiryTimestamp contain a very large value.

						if(expiryTimestamp >= maxFileTime) Expiry = DateTime.MaxValue;
						else Expiry = DateTime.FromFileTime(expiryTimestamp);
					}

					return response;
				default:
					// After a failed attempt to authenticate, reset state.
					context.Dispose();
					context = new SafeDeleteContext();
					throw new Win32Exception((int)statusCode);
			}
		}
		void RefreshCredentials() {
			// Credentials are acquired once and reused across rounds; they are acquired again only
			// when missing or invalid.
			if(credentials == null || credentials.IsInvalid) credentials = SafeFreeCredentials.AcquireCredentialsHandle(package, direction);
		}
		/// <summary>
		/// Caches the package's maximum token size. A package name not found in the system list
		/// leaves the size at 0 and throws, and a cbMaxToken above int.MaxValue throws
		/// OverflowException.
		/// </summary>
		void DetermineMaxTokenSize() {
			if(maxTokenSize > 0) return;
			// The loop variable shadows the field, so this.package is the name being searched for.
			foreach(SecPkgInfo package in EnumerateSecurityPackages()) {
				if(this.package.Equals(package.Name)) {
					maxTokenSize = checked((int)package.cbMaxToken);
					break;
				}
			}
			if(maxTokenSize == 0) throw new Win32Exception(unchecked((int)0x80090305));
		}
		WindowsIdentity GetUserIdentity() {
			CheckForWin32Error(NativeMethods.QueryContextAttributes(ref context.secHandle, accessTokenContextAttribute, out IntPtr token));
			return new WindowsIdentity(token);
		}
		string GetSpecifiedServicePrincipleName() {
			CheckForWin32Error(NativeMethods.QueryContextAttributes(ref context.secHandle, clientSpecifiedTargetContextAttribute, out string spn));
			return spn;
		}
		/// <summary>
		/// Reads the native package array entry by entry, stepping by the marshaled size of
		/// SecPkgInfo. The native buffer is freed in finally even when the status check throws.
		/// </summary>
		static IList<SecPkgInfo> EnumerateSecurityPackages() {
			SecurityStatus statusCode;
			uint packages;
			IntPtr securityPackages;
			statusCode = NativeMethods.EnumerateSecurityPackages(out packages, out securityPackages);
			IntPtr bufferPtr = securityPackages;
			List<SecPkgInfo> results = new List<SecPkgInfo>(checked((int)packages));
			try {
				CheckForWin32Error(statusCode);
				for(int pkg = 0; pkg < packages; pkg = checked(pkg + 1)) {
					results.Add(Marshal.PtrToStructure<SecPkgInfo>(securityPackages));
					securityPackages += SecPkgInfo.Size;
				}
			} finally {
				NativeMethods.FreeContextBuffer(bufferPtr);
			}
			return results;
		}
		SecurityStatus InitializeSecurityContext(string spn, byte[] request, out byte[] outBlob) {
			SecurityStatus statusCode;
			// Replaces a closed context with an empty one before the call.
			if(context.IsClosed) context = new SafeDeleteContext();
			DetermineMaxTokenSize();
			SecBufferDesc inBlobDesc = new SecBufferDesc(maxTokenSize);
			using(inBlobDesc) {
				SecBufferDesc requestDesc = new SecBufferDesc(request);
				using(requestDesc) {
					// With no context yet, the first round sends no input token and lets the call
					// create the context. Later rounds pass the current context in and receive the
					// updated one in the same field.
					if(context.secHandle.IsZero) {
						statusCode = NativeMethods.InitializeSecurityContext(ref credentials.secHandle, IntPtr.Zero, spn, contextFlags, 0, Endianess.Native, IntPtr.Zero, 0, ref context.secHandle, ref inBlobDesc, out ContextFlags contextFlagsOut, out long timestamp);
					} else {
						statusCode = NativeMethods.InitializeSecurityContext(ref credentials.secHandle, ref context.secHandle, spn, contextFlags, 0, Endianess.Native, ref requestDesc, 0, ref context.secHandle, ref inBlobDesc, out ContextFlags contextFlagsOut, out long timestamp);
					}
					// Copied before the using blocks unpin the buffers; an empty output gives
					// null.
					outBlob = inBlobDesc.Copy();
					return statusCode;
				}
			}
		}
		SecurityStatus AcceptSecurityContext(byte[] request, out byte[] response) {
			SecurityStatus statusCode;
			if(context.IsClosed) context = new SafeDeleteContext();
			DetermineMaxTokenSize();
			SecBufferDesc inBlobDesc = new SecBufferDesc(maxTokenSize);
			SecBufferDesc requestDesc = new SecBufferDesc(request);
			using(inBlobDesc) {
				using(requestDesc) {
					// The server always passes the peer's token, on the first round as well.
					if(context.secHandle.IsZero) statusCode = NativeMethods.AcceptSecurityContext(ref credentials.secHandle, IntPtr.Zero, ref requestDesc, contextFlags, Endianess.Native, ref context.secHandle, ref inBlobDesc, out ContextFlags contextFlagsOut, out expiryTimestamp);
					else statusCode = NativeMethods.AcceptSecurityContext(ref credentials.secHandle, ref context.secHandle, ref requestDesc, contextFlags, Endianess.Native, ref context.secHandle, ref inBlobDesc, out ContextFlags contextFlagsOut, out expiryTimestamp);
					response = inBlobDesc.Copy();
					return statusCode;
				}
			}
		}
		static void CheckForWin32Error(SecurityStatus status) {
			// Any non-zero status throws, ContinueNeeded included, so this is used only where the
			// call must return Ok.
			if(status != 0) throw new Win32Exception((int)status);
		}
		public void Dispose() {
			// Repeated calls do nothing. The Identity handed out by the property is disposed too,
			// so callers must not keep using it.
			if(disposed) return;

			context?.Dispose();
			credentials?.Dispose();
			Identity?.Dispose();

			disposed = true;
		}
	}
}
