/*
 * Builds the settings for a data pipeline pod: its labels, its memory and CPU resources, and its
 * starting environment variables. A lazy iterator reads each setting from the caller's
 * configuration by its colon path. It emits the setting under the double-underscore name, so the
 * pod's own .NET configuration sees the same keys. GetEnvironmentVariables runs that iterator once
 * and drops entries with empty values.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using UiPath.ProcessMining.Core.Extensions;

namespace UiPath.ProcessMining.Core.Model.DataPipeline;

public static class DataPipelineOptions
{
    /// <summary>
    /// Returns a new dictionary on each call, so callers may change it freely; the one label opts
    /// the pod into Azure workload identity.
    /// </summary>
    public static Dictionary<string, string> GetPodLabels() => new()
    {
        { "azure.workload.identity/use", "true" }
    };

    /// <summary>
    /// The first dictionary carries only limitMemory and the second requestCpu and requestMemory,
    /// so no CPU limit is set; with the defaults, memory is 384Mi in both and CPU is 400m.
    /// </summary>
    public static RunPodTaskParamsPodMetadataSpecContainerResources GetResources(
        string requestMemory = "384Mi",
        string limitMemory = "384Mi",
        string requestCpu = "400m")
        => new(
            new Dictionary<string, string>
            {
                { "memory", limitMemory }
            },
            new Dictionary<string, string> {
                { "cpu", requestCpu },
                { "memory", requestMemory },
            });

    /// <summary>
    /// Empty values are removed here: a string setting absent from configuration reads as null,
    /// becomes an empty string and is dropped.
    /// </summary>
    public static IReadOnlyCollection<EnvironmentEntry> GetEnvironmentVariables(
        PodRunContext context)
        => GetEnvironmentVariablesInternal(context)
        .Where(e => !string.IsNullOrEmpty(e.Value))
        .ToList();

    private static IEnumerable<EnvironmentEntry> GetEnvironmentVariablesInternal(
        PodRunContext context
        )
    {
        var config = context.Configuration;
        var env = context.HostEnvironment;

        // A dev-like host environment is reported to the pod as Adhoc instead of its own name.
        yield return new EnvironmentEntry(
            "DOTNET_ENVIRONMENT",
            env.IsDevLike() ? "Adhoc" : env.EnvironmentName);

        yield return Entry<string>(
            ["Secrets", "KeyVaultName"]);

        yield return Entry<string>(
            ["Secrets", "KeyVaultSuffix"]);

        var secretFilesEntry = Entry<string>(
            ["Secrets", "SecretFilesPath"]);

        yield return new EnvironmentEntry(
            secretFilesEntry.Name,
            secretFilesEntry.Value + RunPodOptions.MountPathSuffix);

        yield return Entry<string>(
            ["FeatureFlags", "SdkKey"]);

        yield return Entry<string>(
            ["Databases", "MetaData", "Server"]);

        yield return Entry<string>(
            ["Databases", "MetaData", "InitialCatalog"]);

        // Boolean settings are never dropped: an absent key reads as false, so the pod still gets
        // "False".
        yield return Entry<bool>(
            ["Databases", "MetaData", "UseManagedIdentity"]);

        yield return Entry<string>(
            ["Databases", "DataWarehouse", "Type"]);

        yield return Entry<string>(
            ["Databases", "DataWarehouse", "InitialCatalog"]);

        yield return Entry<string>(
            ["Databases", "DataWarehouse", "Host"]);

        yield return Entry<string>(
            ["Databases", "DataWarehouse", "Role"]);

        yield return Entry<string>(
            ["Databases", "DataWarehouse", "Warehouse"]);

        yield return Entry<string>(
            ["Databases", "DataWarehouse", "User"]);

        yield return Entry<string>(
            ["Databases", "DataWarehouse", "Db"]);

        yield return Entry<string>(
            ["CloudPlatformServerUrl"]);

        yield return Entry<string>(
            ["DataPipeline", "BaseAddress"]);

        yield return Entry<bool>(
            ["BlobStorageAccount", "ForcePathStyle"]);

        yield return Entry<string>(
            ["BlobStorageAccount", "AccountName"]);

        yield return Entry<string>(
            ["BlobStorageAccount", "EndpointSuffix"]);

        yield return Entry<string>(
            ["BlobStorageAccount", "ClientId"]);

        yield return Entry<bool>(
            ["BlobStorageAccount", "UseManagedIdentity"]);

        // Passwords, user ids and the blob connection string are forwarded only in dev or test
        // environments.
        if (env.IsDevOrTest())
        {
            yield return Entry<string>(
                ["Databases", "MetaData", "Password"]);

            yield return Entry<string>(
                ["Databases", "MetaData", "UserId"]);

            yield return Entry<string>(
                ["Databases", "DataWarehouse", "Password"]);

            yield return Entry<string>(
                ["Databases", "DataWarehouse", "Provisioning", "Password"]);

            yield return Entry<string>(
                ["BlobStorageAccount", "ConnectionString"]);
        }

        // Read from the current process, not from configuration, and forwarded only when set
        // there.
        var authorityHost = System.Environment.GetEnvironmentVariable("AZURE_AUTHORITY_HOST");
        if (authorityHost != null)
        {
            yield return new EnvironmentEntry("AZURE_AUTHORITY_HOST", authorityHost);
        }


        // Converts the read value with ToString, so booleans arrive as "True" or "False"; the
        // variable name comes from ToKey.
        EnvironmentEntry Entry<T>(string[] keys)
        {
            var (variableName, propertyKey) = ToKey(keys);
            var value = config.GetValue<T>(variableName);

            return new(propertyKey, value?.ToString() ?? string.Empty);
        }
    }

    /// <summary>
    /// The colon path is how configuration is queried; the double-underscore form is the
    /// environment variable name that .NET configuration maps back to that same path.
    /// </summary>
    internal static (string variableName, string propertyKey) ToKey(string[] keys)
    {
        var variableName = string.Join(":", keys); // e.g. "Databases:MetaData:Server"
        var propertyKey = string.Join("__", keys); // e.g. "Databases__MetaData__Server"

        return (variableName, propertyKey);
    }
}
