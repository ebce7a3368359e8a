namespace ERPConnect
{
    /// <summary>
    /// Kinds of identity an SNC logon may name instead of a user.
    /// </summary>
    public enum ExternalIdType
    {
        None = 0,
        Logon,
        X509,
        X509WithIssuer,
    }

    /// <summary>
    /// Secure network communication settings of a connection.
    /// </summary>
    public class SNCSettings
    {
        public bool Enabled { get; set; }

        public string PartnerName { get; set; } = string.Empty;

        public string LibraryPath { get; set; } = string.Empty;

        public ExternalIdType ExternalIdType { get; set; }

        public string ExternalIdData { get; set; } = string.Empty;

        public SNCSettings Clone() => (SNCSettings)MemberwiseClone();
    }

    /// <summary>
    /// TLS settings for connections over WebSocket RFC.
    /// </summary>
    public class TlsSettings
    {
        public string CryptoLibrary { get; set; } = string.Empty;

        public string ClientPse { get; set; } = string.Empty;
    }
}
