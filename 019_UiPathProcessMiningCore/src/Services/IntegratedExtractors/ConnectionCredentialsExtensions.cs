/*
 * Turns connection credentials into the connection strings and provider names that CData Sync uses
 * for an extraction's source and target. The source connection string is picked by the pair of
 * connector key and authentication mode. Five pairs are covered: Salesforce Basic and OAuth,
 * ServiceNow Basic and OAuth, and NetSuite Custom. Any other pair throws NotSupportedException,
 * and so does an unknown key in the provider-name lookup. The target string is built from the SAS
 * URI's account, container and signature, chosen by provider name. Its InsertMode follows the
 * metadata flag for the blob destination provider but is always SingleFile for the
 * CSV-over-Azure-Blob provider. Any other provider name throws NotImplementedException.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Constants.IntegratedExtractors;
using UiPath.ProcessMining.Core.Model.IntegratedExtractors;

namespace UiPath.ProcessMining.Core.Services.IntegratedExtractors;

/// <summary>
/// Provides a set of static methods as extensions for the <see cref="ConnectionCredentials"/> object.
/// </summary>
public static class ConnectionCredentialsExtensions
{
    /// <summary>
    /// Both Salesforce templates compare source.Environment with this value to fill UseSandbox. The
    /// comparison is ordinal and case-sensitive, so only the exact text "Sandbox" writes True. Any
    /// other value, including null or "sandbox", writes False.
    /// </summary>
    private const string SalesforceSandboxEnvironment = "Sandbox";

    /// <summary>
    /// Converts the source connection credentials to the source connection string used by CData Sync.
    /// </summary>
    /// <param name="source">The source connection credentials.</param>
    /// <returns>The source connection string.</returns>
    public static string ToSourceCDataConnectionString(this ConnectionCredentials source) =>
        (source.ConnectorKey, source.AuthenticationMode) switch
        {
            (
            "uipath-salesforce-sfdc",
            ConnectionAuthenticationMode.Basic
        ) => $"sync:jdbc:cdata:salesforce:" + $"AuthScheme=OAuthPassword;" + $"User={source.Username};" + $"Password={source.Password};" +
                $"SecurityToken={source.SecurityToken};" + $"LoginURL={source.ConnectionUrl};" + $"UseSandbox={(source.Environment == SalesforceSandboxEnvironment)};" +
                $"Timeout=300",
            (
            "uipath-salesforce-sfdc",
            ConnectionAuthenticationMode.OAuth
        ) => $"sync:jdbc:cdata:salesforce:" + $"AuthScheme=OAuth;" + $"LoginUrl={source.ConnectionUrl};" + $"OAuthClientId={source.ClientId};" +
                $"OAuthClientSecret={source.ClientSecret};" + $"OAuthAccessToken={source.UserAccessToken};" +
                $"OAuthRefreshToken={source.UserRefreshToken};" + $"UseSandbox={(source.Environment == SalesforceSandboxEnvironment)};" +
                $"OAuthExpiresIn={source.UserAccessTokenExpirationSeconds};" + $"OAuthTokenTimestamp={source.UserAccessTokenTimestamp};" +
                $"OAuthServerURL={source.ConnectionUrl}/services/Soap/c/{{version}}/YOUR_ORGANIZATION_ID;" +
                $"Timeout=300",
            (
            "uipath-servicenow-servicenow",
            ConnectionAuthenticationMode.Basic
        ) => $"sync:jdbc:cdata:servicenow:" + $"URL={source.ConnectionUrl};" + $"AuthScheme=Basic;" + $"User={source.Username};" + $"Password={source.Password};" +
                $"DisplayValue=ALL;" + "GetColumnsMetadata=OnUse;" + $"Timeout=300",
            (
            "uipath-servicenow-servicenow",
            ConnectionAuthenticationMode.OAuth
        ) => $"sync:jdbc:cdata:servicenow:" + $"URL={source.ConnectionUrl};" + $"AuthScheme=OAuth;" + $"OAuthClientId={source.ClientId};" + $"OAuthClientSecret={source.ClientSecret};" +
                $"OAuthAccessToken={source.UserAccessToken};" + $"OAuthRefreshToken={source.UserRefreshToken};" + $"OAuthExpiresIn={source.UserAccessTokenExpirationSeconds};" +
                $"OAuthTokenTimestamp={source.UserAccessTokenTimestamp};" + "DisplayValue=ALL;" + "GetColumnsMetadata=OnUse;" +
                $"Timeout=300",
            (
            "uipath-oracle-netsuite",
            ConnectionAuthenticationMode.Custom
        ) => $"sync:jdbc:cdata:netsuite:" + $"AccountId={source.ConnectionUrl};" + $"Schema=SuiteQL;" + $"AuthScheme=Token;" +
                $"OAuthClientId={source.ClientId};" +
                $"OAuthClientSecret={source.ClientSecret};" +
                $"OAuthAccessToken={source.UserAccessToken};" +
                $"OAuthAccessTokenSecret={source.SecurityToken};" +
                $"Timeout=300",
            _ => throw new NotSupportedException($"Connector key {source.ConnectorKey} not supported by CDataSyncServiceClient"),
        };

    /// <summary>
    /// Converts the source connection credentials to the source connection provider name used by CData Sync.
    /// </summary>
    /// <param name="source">The source connection credentials.</param>
    /// <returns>The source connection provider name.</returns>
    public static string ToSourceCDataConnectionProviderName(this ConnectionCredentials source) =>
        source.ConnectorKey switch
        {
            "uipath-salesforce-sfdc" => "CData Salesforce",
            "uipath-servicenow-servicenow" => "CData ServiceNow",
            "uipath-oracle-netsuite" => "CData NetSuite",
            _ => throw new NotSupportedException($"Connector key {source.ConnectorKey} not supported by CDataSyncServiceClient"),
        };

    /// <summary>
    /// Converts the target connection credentials to the target connection string used by CData Sync.
    /// </summary>
    /// <param name="target">The target connection credentials.</param>
    /// <param name="provider">The target connection provider name.</param>
    /// <param name="isMetadataConnection">Detailed destination write mode (single file or file per batch).</param>
    /// <returns>The target connection string.</returns>
    public static string ToTargetCDataConnectionString(this SasUriInfo target, string provider, bool isMetadataConnection) =>
        provider switch
        {
            "CData AzureBlobDestination" => $"sync:jdbc:cdata:azureblobdestination"
                                            + $":Account={target.Account};Container={target.Container};AuthScheme=SAS;"
                                            + $"AzureSharedAccessSignature=\"{target.Signature}\";IncludeColumnsHeaders=True;InsertMode={(isMetadataConnection ? "SingleFile" : "FilePerBatch")};"
                                            + $"DateTimeFormat=\"yyyy-MM-dd HH:mm:ss\"",
            "Azure Blob Storage" =>
                $"sync:jdbc:cdata:csv:URI=azureblob://{target.Container}/;ConnectionType=\"Azure Blob Storage\";"
                + $"AzureStorageAccount={target.Account};AuthScheme=AzureStorageSAS;AzureSharedAccessSignature=\"{target.Signature}\";"
                + $"IncludeColumnHeaders=True;InsertMode=SingleFile;DateTimeFormat=\"yyyy-MM-dd HH:mm:ss\"",
            _ => throw new NotImplementedException("invalid AzureBlobStorageProvider class"),
        };
}
