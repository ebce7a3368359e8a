/*
 * Holds the settings for an SAP RFC connection, reads and writes them as JSON, and builds an
 * ERPConnect.R3Connection from them. Each optional setting lives in a nullable field. Its setter
 * stores null when the value equals the default, and its getter turns null back into that default.
 * WriteJsonFields writes these raw fields. CreateR3Connection copies only non-null fields onto the
 * new connection; the SNC enabled flag, SNC library path and protocol are always assigned. The
 * authentication and credential modes are stored in JSON as separate boolean flags, and reading a
 * true flag sets the matching mode.
 */
using Wellano.CertificateEnrollment;
using Wellano.Common;
using Wellano.Json;

namespace Wellano.Extractors.Common
{
	public sealed class R3ConnectionDefinition : JsonSerializableObject, IConnectionDefinition
	{
		public ConnectionType ConnectionType => ConnectionType.SapRfc;
		private string? host;
		public string Host
		{
			get => host ?? string.Empty;
			set => host = StringHelper.TrimNull(value);
		}
		private byte? instanceNumber;
		public byte InstanceNumber
		{
			get => instanceNumber ?? 0;
			// Zero is stored as null, so an explicit instance 0 and an unset one look the same,
			// and CreateR3Connection then leaves SystemNumber untouched.
			set => instanceNumber = value != 0 ? value : null;
		}
		private bool? usesLoadBalancing;
		public bool UsesLoadBalancing
		{
			get => usesLoadBalancing ?? false;
			// Only true is kept; false collapses to null, the same as unset.
			set => usesLoadBalancing = value ? true : null;
		}
		private string? messageServer;
		public string MessageServer
		{
			get => messageServer ?? string.Empty;
			set => messageServer = StringHelper.TrimNull(value);
		}
		private string? systemId;
		public string SystemId
		{
			get => systemId ?? string.Empty;
			// Unlike the other strings, this value is not trimmed; only null or empty becomes
			// null.
			set => systemId = string.IsNullOrEmpty(value) ? null : value;
		}
		private string? logonGroup;
		public string LogonGroup
		{
			get => logonGroup ?? string.Empty;
			set => logonGroup = StringHelper.TrimNull(value);
		}
		private bool? usesWebSocket;
		public bool UsesWebSocket
		{
			get => usesWebSocket ?? false;
			set => usesWebSocket = value ? true : null;
		}
		private string? webSocketHost;
		public string WebSocketHost
		{
			get => webSocketHost ?? string.Empty;
			set => webSocketHost = StringHelper.TrimNull(value);
		}
		private ushort? webSocketPort;
		public ushort WebSocketPort
		{
			get => webSocketPort ?? 443;
			// Setting 443 stores null, so the default port is serialized as null and read back as
			// 443.
			set => webSocketPort = value != 443 ? value : null;
		}
		private string? client;
		public string Client
		{
			get => client ?? string.Empty;
			set => client = StringHelper.TrimNull(value);
		}
		private string? language;
		public string Language
		{
			get => language ?? string.Empty;
			set => language = StringHelper.TrimNull(value);
		}
		public SapAuthenticationMode SapAuthenticationMode { get; set; }
		public SapCredentialsMode SapCredentialsMode { get; set; }
		private string? userName;
		public string UserName
		{
			get => userName ?? string.Empty;
			set => userName = StringHelper.TrimNull(value);
		}
		private bool? userNameIsAlias;
		public bool UserNameIsAlias
		{
			get => userNameIsAlias ?? false;
			set => userNameIsAlias = value ? true : null;
		}
		/// <summary>
		/// Reads the SNC_LIB_64 environment variable through the same TrimNull helper the setters
		/// use.
		/// </summary>
		public static string GetEnvironmentSncLibraryPath() =>
			StringHelper.TrimNull(
				Environment.GetEnvironmentVariable("SNC_LIB_64"));
		private const string FallbackSncLibraryPath = @"C:\Program Files\SAP\FrontEnd\SecureLogin\lib\sapcrypto.dll";
		private string? sncLibraryPath;
		public string SncLibraryPath
		{
			get => sncLibraryPath ?? FallbackSncLibraryPath;
			set
			{
				var fromConnection = StringHelper.TrimNull(value);
				// Setting the fallback path, in any letter case, stores null, so the getter
				// returns the fallback constant.
				sncLibraryPath = FallbackSncLibraryPath.Equals(fromConnection,
					StringComparison.OrdinalIgnoreCase)
					? null
					: fromConnection;
			}
		}
		private string? sncPartnerName;
		public string SncPartnerName
		{
			get => sncPartnerName ?? string.Empty;
			set => sncPartnerName = StringHelper.TrimNull(value);
		}
		private string? ticketIssuerUrl;
		public string TicketIssuerUrl
		{
			get => ticketIssuerUrl ?? string.Empty;
			set => ticketIssuerUrl = StringHelper.TrimNull(value);
		}
		/// <summary>
		/// Starts as a fresh object and is always written to JSON, even when nothing in it has been
		/// set.
		/// </summary>
		public EnrollOnBehalfOf EnrollOnBehalfOf { get; set; } = new();
		private string? cryptoLibrary;
		public string CryptoLibrary
		{
			get => cryptoLibrary ?? string.Empty;
			set => cryptoLibrary = StringHelper.TrimNull(value);
		}
		private string? clientPse;
		public string ClientPse
		{
			get => clientPse ?? string.Empty;
			set => clientPse = StringHelper.TrimNull(value);
		}
		/// <summary>
		/// A null protocol reads as UsesNwLibraries true; only a stored RFC makes it false. A
		/// stored NWRFC from JSON also reads as true.
		/// </summary>
		private ERPConnect.ClientProtocol? protocol;
		public bool UsesNwLibraries
		{
			get => protocol != ERPConnect.ClientProtocol.RFC;
			// Setting true clears the field to null, and setting false stores RFC.
			set => protocol = value ? null : ERPConnect.ClientProtocol.RFC;
		}
		private string? traceDirectory;
		public string TraceDirectory
		{
			get => traceDirectory ?? string.Empty;
			set => traceDirectory = StringHelper.TrimNull(value);
		}
		private bool? usesSapGui;
		public bool UsesSapGui
		{
			get => usesSapGui ?? false;
			set => usesSapGui = value ? true : null;
		}
		/// <summary>
		/// The password is passed in rather than stored, so it never goes through this object's
		/// JSON.
		/// </summary>
		public ERPConnect.R3Connection CreateR3Connection(string? password)
		{
			ERPConnect.R3Connection r3Connection = new();
			var sncSettings = r3Connection.SNCSettings;
			if (host != null)
				r3Connection.Host = host;
			if (instanceNumber.HasValue)
				r3Connection.SystemNumber = instanceNumber.Value;
			if (usesLoadBalancing != null)
				r3Connection.UsesLoadBalancing = usesLoadBalancing.Value;
			if (messageServer != null)
				r3Connection.MessageServer = messageServer;
			if (logonGroup != null)
				r3Connection.LogonGroup = logonGroup;
			// SystemId returns the field's value here because the field is known to be non-null.
			if (systemId != null)
				r3Connection.SID = SystemId;
			if (usesWebSocket != null)
			{
				var value = usesWebSocket.GetValueOrDefault();
				r3Connection.UsesWebSocket = value;
				// TLS settings use the CryptoLibrary and ClientPse getters, so unset values become
				// empty strings.
				if (value) {
					r3Connection.TlsSettings = new()
					{
						CryptoLibrary = CryptoLibrary,
						ClientPse = ClientPse
					};
				}
			}
			if (webSocketHost != null) {
				r3Connection.WebSocketHost = webSocketHost;
				// The port is applied only together with a host, and it falls back to 443 when
				// unset.
				r3Connection.WebSocketPort = WebSocketPort;
			}
			if (client != null)
				r3Connection.Client = client;
			if (language != null)
				r3Connection.Language = language;
			if (userName != null) {
				// In ExternalId mode the user name becomes X.509 external ID data for SNC.
				// Otherwise it is an alias user when flagged, and a plain user name in every other
				// case.
				if (SapCredentialsMode == SapCredentialsMode.ExternalId) {
					sncSettings.ExternalIdType = ERPConnect.ExternalIdType.X509WithIssuer;
					sncSettings.ExternalIdData = userName;
				} else if (UserNameIsAlias) {
					r3Connection.AliasUser = userName;
				} else {
					r3Connection.UserName = userName;
				}
			}
			if (password != null)
				r3Connection.Password = password;
			// Always assigned, so SNC is switched off for every mode other than Snc.
			sncSettings.Enabled = SapAuthenticationMode == SapAuthenticationMode.Snc;
			if (sncPartnerName != null)
				sncSettings.PartnerName = sncPartnerName;
			// Always assigned; when no path is stored, the fallback DLL path is used.
			sncSettings.LibraryPath = SncLibraryPath;
			// NWRFC is the base protocol; a stored protocol such as RFC then replaces it.
			r3Connection.Protocol = ERPConnect.ClientProtocol.NWRFC;
			if (protocol.HasValue)
				r3Connection.Protocol = protocol.Value;
			if (traceDirectory != null) {
				r3Connection.LogDir = traceDirectory;
				// Logging is turned on only when a trace directory is given.
				r3Connection.Logging = true;
			}
			if (usesSapGui.HasValue) {
				r3Connection.UseGui = usesSapGui.Value;
			}
			return r3Connection;
		}
		/// <summary>
		/// Members that are not recognized here go to the base class.
		/// </summary>
		public override void ReadJsonProperty(JsonReader reader, string member)
		{
			switch (member)
			{
				case "host":
					Host = reader.ReadString();
					break;
				case "systemNumber":
					// The checked cast throws OverflowException for numbers outside 0–255; for
					// example, 256 fails instead of wrapping to 0.
					InstanceNumber = checked((byte)reader.ReadInt32());
					break;
				case "usesLoadBalancing":
					UsesLoadBalancing = reader.ReadBoolean();
					break;
				case "messageServer":
					MessageServer = reader.ReadString();
					break;
				case "sid":
					SystemId = reader.ReadString();
					break;
				case "logonGroup":
					LogonGroup = reader.ReadString();
					break;
				case "usesWebSocket":
					UsesWebSocket = reader.ReadBoolean();
					break;
				case "webSocketHost":
					WebSocketHost = reader.ReadString();
					break;
				case "webSocketPort":
					WebSocketPort = reader.ReadUInt16();
					break;
				case "client":
					Client = reader.ReadString();
					break;
				case "language":
					Language = reader.ReadString();
					break;
				case "sncEnabled":
					// A false flag leaves the mode unchanged. If several credential flags are
					// true, the last one read wins.
					if (reader.ReadBoolean())
						SapAuthenticationMode = SapAuthenticationMode.Snc;
					break;
				case "usesTicketIssuer":
					if (reader.ReadBoolean())
						SapAuthenticationMode = SapAuthenticationMode.TicketIssuer;
					break;
				case "requiresSapCredentials":
					if (reader.ReadBoolean())
						SapCredentialsMode = SapCredentialsMode.UserAndPasswordFromCaller;
					break;
				case "impersonate":
					if (reader.ReadBoolean())
						SapCredentialsMode = SapCredentialsMode.Impersonate;
					break;
				case "usesClientCertificates":
					if (reader.ReadBoolean())
						SapCredentialsMode = SapCredentialsMode.EnrollOnBehalfOf;
					break;
				case "usesExternalId":
					if (reader.ReadBoolean())
						SapCredentialsMode = SapCredentialsMode.ExternalId;
					break;
				case "userName":
					UserName = reader.ReadString();
					break;
				case "userNameIsAlias":
					// Assigns the field directly, so an explicit false is stored as false instead
					// of collapsing to null as the setter would.
					userNameIsAlias = reader.ReadBoolean();
					break;
				case "sncLibraryPath":
					SncLibraryPath = reader.ReadString();
					break;
				case "sncPartnerName":
					SncPartnerName = reader.ReadString();
					break;
				case "ticketIssuerUrl":
					TicketIssuerUrl = reader.ReadString();
					break;
				case "enrollOnBehalfOf":
					EnrollOnBehalfOf = reader.ReadObject<EnrollOnBehalfOf>();
					break;
				case "tlsCryptoLibrary":
					CryptoLibrary = reader.ReadString();
					break;
				case "clientPse":
					ClientPse = reader.ReadString();
					break;
				case "protocol":
					// Stored directly, so an explicit NWRFC is kept rather than turned into null.
					protocol = reader.ReadEnum<ERPConnect.ClientProtocol>();
					break;
				case "logDir":
					TraceDirectory = reader.ReadString();
					break;
				case "usesSAPGUI":
					UsesSapGui = reader.ReadBoolean();
					break;
				default:
					base.ReadJsonProperty(reader, member);
					break;
			}
		}
		public override void WriteJsonFields(JsonWriter writer)
		{
			base.WriteJsonFields(writer);
			writer.Write("host", host);
			writer.Write("systemNumber", instanceNumber);
			writer.Write("usesLoadBalancing", usesLoadBalancing);
			writer.Write("messageServer", messageServer);
			writer.Write("sid", systemId);
			writer.Write("logonGroup", logonGroup);
			writer.Write("usesWebSocket", usesWebSocket);
			writer.Write("webSocketHost", webSocketHost);
			writer.Write("webSocketPort", webSocketPort);
			writer.Write("client", client);
			writer.Write("language", language);
			// Only Snc and TicketIssuer write a flag. Any other mode writes nothing and is left at
			// the property's initial value when read back.
			switch (SapAuthenticationMode)
			{
				case SapAuthenticationMode.Snc:
					writer.Write("sncEnabled", true);
					break;
				case SapAuthenticationMode.TicketIssuer:
					writer.Write("usesTicketIssuer", true);
					break;
			}
			// Each credential mode has its own flag, and a mode without a case here writes
			// nothing.
			switch (SapCredentialsMode)
			{
				case SapCredentialsMode.UserAndPasswordFromCaller:
					writer.Write("requiresSapCredentials", true);
					break;
				case SapCredentialsMode.Impersonate:
					writer.Write("impersonate", true);
					break;
				case SapCredentialsMode.EnrollOnBehalfOf:
					writer.Write("usesClientCertificates", true);
					break;
				case SapCredentialsMode.ExternalId:
					writer.Write("usesExternalId", true);
					break;
			}
			writer.Write("userName", userName);
			writer.Write("userNameIsAlias", userNameIsAlias);
			writer.Write("sncLibraryPath", sncLibraryPath);
			writer.Write("sncPartnerName", sncPartnerName);
			writer.Write("ticketIssuerUrl", ticketIssuerUrl);
			writer.Write("enrollOnBehalfOf", (IJsonSerializable)EnrollOnBehalfOf);
			writer.Write("tlsCryptoLibrary", cryptoLibrary);
			writer.Write("clientPse", clientPse);
			if (protocol.HasValue) {
				// Written as the enum's name, and only when a protocol is stored.
				writer.Write("protocol", protocol.Value.ToString());
			}
			writer.Write("logDir", traceDirectory);
			writer.Write("usesSAPGUI", usesSapGui);
		}
		/// <summary>
		/// With load balancing, the message server is the gateway host and the service stays empty.
		/// Otherwise the application host is used, with service "sapgw" plus the two-digit
		/// instance.
		/// </summary>
		public void GetGatewayHostAndService(out string gwHost, out string gwService)
		{
			gwHost = string.Empty;
			gwService = string.Empty;
			if (UsesLoadBalancing) {
				gwHost = MessageServer;
				return;
			}
			gwHost = Host;
			var instanceNumber = InstanceNumber;
			if (instanceNumber >= 0) {
				// For example, instance 0 gives "sapgw00" and instance 5 gives "sapgw05".
				gwService = "sapgw" + instanceNumber.ToString("D2");
			}
		}
	}
}
