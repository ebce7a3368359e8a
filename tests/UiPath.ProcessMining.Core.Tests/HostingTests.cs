/*
 * Covers host-level wiring: the message reporting service that turns keys into user messages, the
 * app-settings feature flag reader, registration of the Temporal client and dbt worker from
 * configuration, and loading extra secrets from a folder of files. Each test builds only the
 * pieces it needs, from in-memory configuration, a temporary folder or plain option objects, with
 * null loggers.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Hosting.Internal;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using Temporalio.Client;
using Temporalio.Extensions.Hosting;
using UiPath.ProcessMining.Core.Extensions;
using UiPath.ProcessMining.Core.FeatureFlags;
using UiPath.ProcessMining.Core.FeatureFlags.Contract;
using UiPath.ProcessMining.Core.Model.Queries.Expressions;
using UiPath.ProcessMining.Core.Services.MessageReporting;
using UiPath.ProcessMining.Core.Services.Telemetry;
using UiPath.ProcessMining.ErrorReporting;
using UiPath.ProcessMining.ErrorReporting.UserMessageContainer;

namespace UiPath.ProcessMining.Core.Tests;

public class HostingTests
{
    [Fact]
    public void Reported_dsl_keys_reach_the_user_with_their_category_and_a_copy_of_the_details()
    {
        var messages = new UserMessages();
        var service = new MessageReportingService(messages, NullLogger<MessageReportingService>.Instance,
            new HostingEnvironment(), new DummyTelemetryService());
        var details = new Dictionary<string, string> { ["TableName"] = "Cases" };

        // One of the three reports adds no message, so two entries result. The details dictionary
        // is changed after reporting to show that the stored message keeps its own copy with
        // "Cases".
        service.Report(UserWarning.ExistingTableWillBeReplaced, details);
        service.Report(UserInformation.UpdatingStatistics);
        service.Report((MessageDetails?)null);
        details["TableName"] = "changed";

        // The second message has category User and an empty details map.
        Assert.Collection(messages.Messages,
            m => Assert.Equal((nameof(UserWarning.ExistingTableWillBeReplaced), MessageCategory.Warning, "Cases"),
                (m.Key, m.Category, m.Details["TableName"])),
            m => Assert.Equal((MessageCategory.User, 0), (m.Category, m.Details.Count)));
    }

    [Fact]
    public void Feature_flags_are_read_by_path_case_insensitively_with_typed_defaults()
    {
        // Values are stored as strings in a section dictionary and converted to the requested type
        // when read; "{" is not valid JSON.
        var options = new FeatureFlagsOptions
        {
            Features = { ["Query"] = new Dictionary<string, object> { ["Segmented"] = "True", ["Limit"] = "12", ["Bad"] = "{" } }
        };
        var flags = new AppSettingsFeatureProvider(Options.Create(options), NullLogger<AppSettingsFeatureProvider>.Instance);

        // The lower-case path still finds the "Query" section and its "Segmented" key, and "True"
        // converts to true.
        Assert.True(flags.Get<bool>("query.segmented"));
        Assert.Equal(12, flags.Get<int>("Query.Limit"));
        // A missing key gives 0 for int but an empty string rather than null for string. Invalid
        // JSON read through GetObject gives an empty list instead of throwing.
        Assert.Equal(0, flags.Get<int>("Query.Missing"));
        Assert.Equal(string.Empty, flags.Get<string>("Missing"));
        Assert.Empty(flags.GetObject<List<int>>("Query.Bad"));
    }

    [Fact]
    public void Temporal_client_and_dbt_worker_are_registered_from_settings_only_when_enabled()
    {
        var off = new ConfigurationBuilder().Build();
        // With no Temporal:Enabled setting, neither call registers anything, so the collection
        // stays empty.
        Assert.Empty(new ServiceCollection().ConfigureTemporalClient(off).ConfigureTemporalDbtWorker(off));

        // The task queue name sits under a doubled TemporalQueues section, and that name is also
        // the key under which the worker options are read back.
        var on = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["Temporal:Enabled"] = "true", ["Temporal:HostAndPort"] = "127.0.0.1:7233", ["Temporal:Namespace"] = "pm",
            ["TemporalQueues:TemporalQueues:DbtExecTaskQueue"] = "dbt-q",
        }).Build();
        using var provider = new ServiceCollection().AddLogging().ConfigureTemporalClient(on).ConfigureTemporalDbtWorker(on)
            .BuildServiceProvider();

        var client = provider.GetRequiredService<ITemporalClient>();
        Assert.Equal(("pm", "127.0.0.1:7233"), (client.Options.Namespace, client.Connection.Options.TargetHost));
        var worker = provider.GetRequiredService<IOptionsMonitor<TemporalWorkerServiceOptions>>().Get("dbt-q");
        // The worker is limited to one concurrent activity and one concurrent workflow task.
        Assert.Equal(("dbt-q", 1, 1), (worker.TaskQueue, worker.MaxConcurrentActivities, worker.MaxConcurrentWorkflowTasks));
    }

    [Fact]
    public void Additional_secrets_come_from_the_secret_files_folder_and_key_vault_named_none_is_skipped()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        try
        {
            // Double underscores in the file name become configuration section separators, so this
            // file supplies Databases:MetaData:Password.
            File.WriteAllText(Path.Combine(folder, "Databases__MetaData__Password"), "secret");
            // A key vault name of "None" skips the key vault, so here the secret comes from the
            // files folder.
            using var host = new HostBuilder()
                .ConfigureAppConfiguration(c => c.AddInMemoryCollection(new Dictionary<string, string?>
                    { ["Secrets:KeyVaultName"] = "None", ["Secrets:SecretFilesPath"] = folder }))
                .ConfigureAdditionalSecrets().Build();

            Assert.Equal("secret", host.Services.GetRequiredService<IConfiguration>()["Databases:MetaData:Password"]);
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }
}
