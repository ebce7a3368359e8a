/*
 * Converts a connection instance, deserialized together with its key/value configuration, into
 * ConnectionCredentials for an extractor. ToConnectionCredentials first runs
 * AddCommonConnectionProperties. That method checks state, connector key and version, reads the
 * authentication mode and the OAuth values, and sets ConnectorKey. ToConnectionCredentials then
 * dispatches on that key to a connector-specific helper, which fills the URL and credentials from
 * that connector's configuration keys. An unusable connection ends in a ConnectionException
 * carrying the connection id and name, except for a malformed id.
 */
using Newtonsoft.Json;
using UiPath.ElementsService.Sdk.Udon.Models;
using UiPath.ProcessMining.Core.Constants.IntegratedExtractors;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Model.IntegratedExtractors;

namespace UiPath.ProcessMining.Core.Services.IntegratedExtractors;

internal static class ElementInstanceExtensions
{
    public static ConnectionCredentials ToConnectionCredentials(this ElementInstanceWithConfiguration elementInstance)
    {
        ConnectionCredentials connection = AddCommonConnectionProperties(elementInstance);

        // A key that is in the minimum-version table but has no case here still fails as not
        // supported.
        switch (connection.ConnectorKey)
        {
            case "uipath-salesforce-sfdc":
                connection.AddSalesforceConnectionProperties(elementInstance);
                break;
            case "uipath-servicenow-servicenow":
                connection.AddServiceNowConnectionProperties(elementInstance);
                break;
            case "uipath-oracle-netsuite":
                connection.AddOracleNetsuiteConnectionProperties(elementInstance);
                break;
            default:
                throw new ConnectionException(ErrorMessageKeys.ConnectionNotSupported, connection.ConnectionId, elementInstance.Name);
        }

        return connection;
    }

    /// <summary>
    /// Checks run in a fixed order: valid, enabled, supported key, version, then authentication
    /// type. The first check that fails decides the error key.
    /// </summary>
    private static ConnectionCredentials AddCommonConnectionProperties(ElementInstanceWithConfiguration elementInstance)
    {
        // Guid.Parse throws FormatException, not ConnectionException, on a malformed ConnectionId.
        // A null Valid counts as valid and a null Disabled as enabled.
        var result = new ConnectionCredentials
        {
            ConnectionId = Guid.Parse(elementInstance.ConnectionId),
            ConnectionName = elementInstance.Name,
            CreatedDate = elementInstance.CreatedDate,
            LastModifiedDate = elementInstance.ModifiedDate,
            Valid = elementInstance.Valid.GetValueOrDefault(true),
            Disabled = elementInstance.Disabled.GetValueOrDefault(),
        };

        if (!result.Valid)
        {
            throw new ConnectionException(ErrorMessageKeys.ConnectionNotValid, result.ConnectionId, elementInstance.Name);
        }

        if (result.Disabled)
        {
            throw new ConnectionException(ErrorMessageKeys.ConnectionNotEnabled, result.ConnectionId, elementInstance.Name);
        }

        // The key must appear in the minimum-version table, and its entry gives the lowest
        // accepted version.
        if (Constants.IntegratedExtractors.MinimumSupportedConnectorVersions.TryGetValue(elementInstance.ElementKey, out Version? minimumSupportedVersion))
        {
            result.ConnectorKey = elementInstance.ElementKey;
        }
        else
        {
            throw new ConnectionException(ErrorMessageKeys.ConnectionNotSupported, result.ConnectionId, elementInstance.Name);
        }

        try
        {
            // Version compares its components as numbers, so with a minimum of 1.2 "1.10" passes
            // and "1.1" fails. A string that Version cannot parse, such as a single number or
            // plain text, throws inside this try.
            if (minimumSupportedVersion <= new Version(elementInstance.Version))
            {
                result.ConnectorVersion = elementInstance.Version;
            }
            else
            {
                throw new ConnectionException(ErrorMessageKeys.ConnectionVersionNotSupported, result.ConnectionId, elementInstance.Name);
            }
        }
        catch (Exception ex) when (ex is not ConnectionException)
        {
            throw new ConnectionException(ErrorMessageKeys.ConnectionVersionNotSupported, result.ConnectionId, elementInstance.Name);
        }

        // Without an authentication.type entry the mode keeps its default and no OAuth values are
        // read. Both basic and oauth2Password map to Basic, so they share the username and
        // password path in the connector helpers.
        if (elementInstance.Configuration.TryGetValue("authentication.type", out string? connectionAuthenticationMode))
        {
            result.AuthenticationMode = connectionAuthenticationMode switch
            {
                "basic" => ConnectionAuthenticationMode.Basic,
                "oauth2Password" => ConnectionAuthenticationMode.Basic,
                "oauth2" => ConnectionAuthenticationMode.OAuth,
                "custom" => ConnectionAuthenticationMode.Custom,
                _ => throw new ConnectionException(ErrorMessageKeys.ConnectionAuthenticationTypeNotSupported, result.ConnectionId, elementInstance.Name),
            };
        }

        if (result.AuthenticationMode == ConnectionAuthenticationMode.OAuth)
        {
            if (elementInstance.Configuration.TryGetValue("oauth.user.token", out string? userToken))
            {
                result.UserAccessToken = userToken;
            }

            if (elementInstance.Configuration.TryGetValue("oauth.user.refresh_token", out string? userRefreshToken))
            {
                result.UserRefreshToken = userRefreshToken;
            }

            // Numeric values are stored only when they parse. A missing or non-numeric value
            // leaves the property at its default and raises no error.
            if (elementInstance.Configuration.TryGetValue("oauth.user.refresh_interval", out string? userAccessTokenExpirationSecondsStr) && int.TryParse(userAccessTokenExpirationSecondsStr, out int userAccessTokenExpirationSeconds))
            {
                result.UserAccessTokenExpirationSeconds = userAccessTokenExpirationSeconds;
            }

            if (elementInstance.Configuration.TryGetValue("oauth.user.refresh_time", out string? userAccessTokenTimestampStr) && long.TryParse(userAccessTokenTimestampStr, out long userAccessTokenTimestamp))
            {
                result.UserAccessTokenTimestamp = userAccessTokenTimestamp;
            }

            if (elementInstance.Configuration.TryGetValue("oauth.api.key", out string? clientId))
            {
                result.ClientId = clientId;
            }

            if (elementInstance.Configuration.TryGetValue("oauth.api.secret", out string? clientSecret))
            {
                result.ClientSecret = clientSecret;
            }
        }

        return result;
    }

    /// <summary>
    /// Username, password and security token are read only in Basic mode; the URL and environment
    /// are read in any mode.
    /// </summary>
    private static void AddSalesforceConnectionProperties(this ConnectionCredentials result, ElementInstanceWithConfiguration elementInstance)
    {
        // ConnectionUrl
        if (elementInstance.Configuration.TryGetValue("base.url", out string? connectionUrl))
        {
            result.ConnectionUrl = connectionUrl;
        }

        if (elementInstance.Configuration.TryGetValue("environment", out string? environment))
        {
            result.Environment = environment;
        }

        if (result.AuthenticationMode == ConnectionAuthenticationMode.Basic)
        {
            // Username
            if (elementInstance.Configuration.TryGetValue("sfdc.username", out string? username))
            {
                result.Username = username;
            }

            // Password
            if (elementInstance.Configuration.TryGetValue("sfdc.password", out string? password))
            {
                result.Password = password;
            }

            // Security token
            if (elementInstance.Configuration.TryGetValue("sfdc.security.token", out string? securityToken))
            {
                result.SecurityToken = securityToken;
            }
        }
    }

    /// <summary>
    /// Only the site URL is read outside Basic mode; username and password need Basic.
    /// </summary>
    private static void AddServiceNowConnectionProperties(this ConnectionCredentials result, ElementInstanceWithConfiguration elementInstance)
    {
        // ConnectionUrl
        if (elementInstance.Configuration.TryGetValue("siteUrl", out string? connectionUrl))
        {
            result.ConnectionUrl = connectionUrl;
        }

        if (result.AuthenticationMode == ConnectionAuthenticationMode.Basic)
        {
            // Username
            if (elementInstance.Configuration.TryGetValue("username", out string? username))
            {
                result.Username = username;
            }

            // Password
            if (elementInstance.Configuration.TryGetValue("password", out string? password))
            {
                result.Password = password;
            }
        }
    }

    /// <summary>
    /// Reads the same keys whatever the authentication mode. The account id is stored as
    /// ConnectionUrl, and the token id and token secret reuse UserAccessToken and SecurityToken.
    /// </summary>
    private static void AddOracleNetsuiteConnectionProperties(this ConnectionCredentials result, ElementInstanceWithConfiguration elementInstance)
    {
        // ConnectionUrl
        if (elementInstance.Configuration.TryGetValue("netsuite.accountId", out string? connectionUrl))
        {
            result.ConnectionUrl = connectionUrl;
        }

        if (elementInstance.Configuration.TryGetValue("consumer_key", out string? clientId))
        {
            result.ClientId = clientId;
        }

        // ClientSecret
        if (elementInstance.Configuration.TryGetValue("consumer_secret", out string? clientSecret))
        {
            result.ClientSecret = clientSecret;
        }

        if (elementInstance.Configuration.TryGetValue("token_id", out string? userAccessToken))
        {
            result.UserAccessToken = userAccessToken;
        }

        if (elementInstance.Configuration.TryGetValue("token_secret", out string? securityToken))
        {
            result.SecurityToken = securityToken;
        }
    }
}

/// <summary>
/// Extends the base element instance so that JSON deserialization also captures the configuration
/// map. ElementKey and Version hide the base members and bind to elementKey and elementVersion.
/// </summary>
internal class ElementInstanceWithConfiguration : ElementInstance
{
    [JsonProperty(PropertyName = "configuration")]
    public Dictionary<string, string> Configuration { get; set; } = new();

    [JsonProperty(PropertyName = "elementKey")]
    public new string ElementKey { get; set; } = string.Empty;

    /// <summary>
    /// Defaults to 1.0 when the JSON has no elementVersion, so the version check then compares
    /// against 1.0.
    /// </summary>
    [JsonProperty(PropertyName = "elementVersion")]
    public new string Version { get; set; } = "1.0";
}
