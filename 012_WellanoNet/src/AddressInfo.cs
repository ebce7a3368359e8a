/*
 * Immutable value holding a parsed port, host and host kind. TryParseAddress creates one with the
 * internal constructor only after every check passes. Equality and hashing both cover all three
 * fields, so two values are equal only when port, host text and type all match. ToString gives a
 * record-style text built by PrintMembers.
 */
using System;
using System.Collections.Generic;
using System.Text;


namespace Wellano.Net {
	/// <summary>Parsed network address</summary>
	public readonly struct AddressInfo : IEquatable<AddressInfo> {

		/// <summary>The service port number</summary>
		public ushort Port { get { return port; } }
		/// <summary>
		/// When set by TryParseAddress, this is never zero, because that method returns ZeroPort
		/// instead.
		/// </summary>
		private readonly ushort port;

		/// <summary>Host name or IP address</summary>
		public string Host { get { return host; } }
		/// <summary>
		/// Holds the host exactly as it appeared before the last colon, so IPv6 keeps its brackets:
		/// "[2001:db8::1]:80" stores "[2001:db8::1]".
		/// </summary>
		private readonly string host;

		/// <summary>Whether host is IPv4, IPv6 or not an IP address</summary>
		public UriHostNameType Type { get { return type; } }
		private readonly UriHostNameType type;

		/// <summary>Enclosing constructor</summary>
		/// <param name="port">Service port</param>
		/// <param name="host">Address</param>
		/// <param name="type">Address family</param>
		internal AddressInfo(ushort port, string host, UriHostNameType type) {
			this.port = port;
			this.host = host;
			this.type = type;
		}

		/// <inheritdoc/>
		public override string ToString() {
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("AddressInfo");
			stringBuilder.Append(" { ");
			// PrintMembers always returns true, so the result is always like "AddressInfo { Port =
			// 80, Host = example.com, Type = Dns }".
			if(PrintMembers(stringBuilder)) {
				stringBuilder.Append(' ');
			}
			stringBuilder.Append('}');
			return stringBuilder.ToString();
		}

		/// <summary>Appends the members to a text representation</summary>
		private bool PrintMembers(StringBuilder builder) {
			builder.Append("Port = ");
			builder.Append(Port.ToString());
			builder.Append(", Host = ");
			builder.Append(Host);
			builder.Append(", Type = ");
			builder.Append(Type.ToString());
			return true;
		}


		public static bool operator !=(AddressInfo left, AddressInfo right) => !(left == right);

		/// <summary>
		/// Host comparison is ordinal and case-sensitive, so "Example.com" and "example.com" with
		/// the same port are not equal.
		/// </summary>
		public static bool operator ==(AddressInfo left, AddressInfo right) => left.Equals(right);

		/// <inheritdoc/>
		public override int GetHashCode() => ((EqualityComparer<ushort>.Default.GetHashCode(port) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(host)) * -1521134295 + EqualityComparer<UriHostNameType>.Default.GetHashCode(type));

		/// <inheritdoc/>
		public override bool Equals(object obj) => obj is AddressInfo && Equals((AddressInfo)obj);

		/// <inheritdoc/>
		public bool Equals(AddressInfo other) => EqualityComparer<ushort>.Default.Equals(port, other.port) && EqualityComparer<string>.Default.Equals(host, other.host) && EqualityComparer<UriHostNameType>.Default.Equals(type, other.type);
	}
}
