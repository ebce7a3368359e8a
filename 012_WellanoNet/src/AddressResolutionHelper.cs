using System;
using System.Net;


namespace Wellano.Net {
	/// <summary>
	/// Helpers for splitting "host:port" text and turning a host into a single IP address.
	/// </summary>
	public static class AddressResolutionHelper {

		/// <summary>
		/// Either tries to parse the address as an IP address
		/// or - if that fails and treated as a hostname - resolves it
		/// </summary>
		/// <param name="host">Address or hostname (<i>localhost</i>, <i>example.com</i>, <i>192.0.2.1</i>, <i>[2001:db8::1]</i>, ...).</param>
		/// <param name="address">IP address or null</param>
		/// <returns><code>true</code> if host parsed or resolved successfully, otherwise <code>false</code></returns>
		public static bool TryParseIpAddressOrResolveHost(string host, out IPAddress address) {
			// Literal IPv4 or IPv6 addresses never reach DNS.
			if(IPAddress.TryParse(host, out address)) return true;
			// A name that cannot be resolved makes Dns.GetHostEntry throw; only an empty address
			// list yields false.
			IPHostEntry resolved = Dns.GetHostEntry(host);
			IPAddress[] addresses = resolved.AddressList;
			if(addresses.Length == 0) { address = null; return false;}
			// The first address is taken whatever its family, so a host with both IPv4 and IPv6
			// records may give either.
			address = addresses[0];
			return true;
		}


		/// <summary>
		/// Tries to parse a string into a hostname or IP address and a port.
		/// </summary>
		/// <remarks>
		/// Unlike Uri, this supports both IPv4 and IPv6.
		/// And accepts IPv4 addresses or hostnames, whereas Uri only takes IPv6.
		/// </remarks>
		/// <param name="value">String to parse</param>
		/// <param name="info">Result</param>
		/// <returns>The result of the operation</returns>
		public static AddressParsingState TryParseAddress(string value, out AddressInfo? info) {
			try {
				// The last colon is the separator, so colons inside a bracketed IPv6 host stay in
				// the host: "[2001:db8::1]:443" splits into "[2001:db8::1]" and "443". "[::1]"
				// without a port splits into "[:" and "1]" and fails as an invalid host, not a
				// missing port.
				int separatorIndex = value.LastIndexOf(':');
				if(separatorIndex == -1) {
					info = default(AddressInfo?);
					return AddressParsingState.MissingPort;
				}
				string host = value.Substring(0, separatorIndex);
				int startIndex = separatorIndex + 1;
				string portText = value.Substring(startIndex, value.Length - startIndex);
				if(string.IsNullOrWhiteSpace(portText)) {
					info = default(AddressInfo?);
					return AddressParsingState.MissingPort;
				}
				// Dns, IPv4 and bracketed IPv6 hosts pass; Unknown and Basic are rejected.
				UriHostNameType type = Uri.CheckHostName(host);
				switch(type) {
					case UriHostNameType.Unknown:
					case UriHostNameType.Basic:
						info = default(AddressInfo?);
						return AddressParsingState.InvalidHost;
					case UriHostNameType.IPv6:
						// Brackets are required so the port separator of an IPv6 host is
						// unambiguous.
						if(host[0] != '[' || host[host.Length - 1] != ']') {
							info = default(AddressInfo?);
							return AddressParsingState.InvalidIPv6Notation;
						}
						break;
				}
				ushort port;
				// Values that are negative or above 65535, such as "70000", do not fit a ushort
				// and fail here.
				if(!ushort.TryParse(portText, out port)) {
					info = default(AddressInfo?);
					return AddressParsingState.InvalidPort;
				}
				if(port == 0) {
					info = default(AddressInfo?);
					return AddressParsingState.ZeroPort;
				}
				info = new AddressInfo(port, host, type);
				return AddressParsingState.Success;
			} catch {
				// A null value throws in LastIndexOf and is reported as Unknown.
				info = default(AddressInfo?);
				return AddressParsingState.Unknown;
			}
		}
	}
}
