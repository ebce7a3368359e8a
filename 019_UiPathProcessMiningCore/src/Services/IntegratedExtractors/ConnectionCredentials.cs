using UiPath.ProcessMining.Core.Constants.IntegratedExtractors;

namespace UiPath.ProcessMining.Core.Services.IntegratedExtractors;

/// <summary>
/// What the extraction service needs to reach a source connection: the connector, how it signs
/// in, and the secrets of that sign-in.
/// </summary>
public class ConnectionCredentials
{
    public Guid ConnectionId { get; set; }
    public string ConnectionName { get; set; }
    public DateTime? CreatedDate { get; set; }
    public DateTime? LastModifiedDate { get; set; }
    public bool Valid { get; set; }
    public bool Disabled { get; set; }
    public string ConnectorKey { get; set; }
    public string ConnectorVersion { get; set; }
    public ConnectionAuthenticationMode AuthenticationMode { get; set; }
    public string ConnectionUrl { get; set; }
    public string Environment { get; set; }
    public string Username { get; set; }
    public string Password { get; set; }
    public string SecurityToken { get; set; }
    public string ClientId { get; set; }
    public string ClientSecret { get; set; }
    public string UserAccessToken { get; set; }
    public string UserRefreshToken { get; set; }
    public int UserAccessTokenExpirationSeconds { get; set; }
    public long UserAccessTokenTimestamp { get; set; }
}
