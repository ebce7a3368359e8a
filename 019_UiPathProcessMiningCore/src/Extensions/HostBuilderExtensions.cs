/*
 * Adds secret configuration sources to the host and offers environment-name checks. User secrets
 * and environment variables are added only in dev-like environments. A temporary build of the
 * sources added so far supplies the Key Vault name and secrets-folder settings. The Key Vault and
 * key-per-file sources are added after that build, so their values override earlier sources.
 */
using Azure.Core;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Extensions;

public static class HostBuilderExtensions
{
    private const string NoneKeyword = "none";

    public static IHostBuilder ConfigureAdditionalSecrets(this IHostBuilder builder)
    {
        return builder.ConfigureAppConfiguration((context, configBuilder) =>
        {
            if (context.HostingEnvironment.IsDevLike())
            {
                configBuilder.AddUserSecrets(typeof(AppModel).Assembly, optional: true, reloadOnChange: true);
                configBuilder.AddEnvironmentVariables();
            }

            // This interim build is needed to read the secret settings; sources added after it do
            // not appear in it.
            var file = configBuilder.Build();
            // Add Azure Key Vault
            var keyVaultName = file["Secrets:KeyVaultName"];
            // A missing name, or "none" in any casing, turns Key Vault off.
            if (keyVaultName is not null && !keyVaultName.Equals(NoneKeyword, StringComparison.OrdinalIgnoreCase))
            {
                var suffix = file["Secrets:KeyVaultSuffix"] ?? "vault.azure.net";
                TokenCredential credential = AzureCredentialHelper.CreateCredential();
                configBuilder.AddAzureKeyVault(new Uri($"https://{keyVaultName}.{suffix}/"),  credential);
            }

            // Secrets in flat files
            var secretsFolder = file["Secrets:SecretFilesPath"];
            if (secretsFolder != null)
            {
                configBuilder.AddKeyPerFile(secretsFolder, optional: true, reloadOnChange: true);
            }
        });
    }

    /// <summary>
    /// This is a case-insensitive prefix match, so any environment name that begins with the Dev
    /// constant counts.
    /// </summary>
    public static bool IsDevLike(this IHostEnvironment env) => env.EnvironmentName.StartsWith(Constants.Environments.Dev, StringComparison.InvariantCultureIgnoreCase);
    public static bool IsTest(this IHostEnvironment env) => env.EnvironmentName.Equals("Test", StringComparison.InvariantCultureIgnoreCase);
    public static bool IsDevOrTest(this IHostEnvironment env) => env.IsDevLike() || env.IsTest();
    /// <summary>
    /// Unlike the other checks, this comparison is case-sensitive.
    /// </summary>
    public static bool IsAdhoc(this IHostEnvironment env) => env.EnvironmentName == "Adhoc";
    public static bool IsAutomationSuite(this IHostEnvironment env) => env.EnvironmentName.Equals("AutomationSuite", StringComparison.InvariantCultureIgnoreCase);
}
