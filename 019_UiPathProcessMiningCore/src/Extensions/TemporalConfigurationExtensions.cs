/*
 * Registers a Temporal client and a dbt worker from the "Temporal" configuration section, and does
 * nothing when that section says disabled. When a scope is configured, it also adds a
 * token-refresh hosted service and a singleton token retriever. The client then gets an access
 * token as its API key while its options are built. The worker listens on the dbt task queue from
 * the "TemporalQueues" section, runs scoped DbtActivities, and is limited to one activity and one
 * workflow task at a time.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using UiPath.ProcessMining.Core.Model.Config;
using UiPath.ProcessMining.Core.Services.Temporal;
using Temporalio.Client;
using Temporalio.Extensions.Hosting;
using Temporalio.Worker;
using UiPath.ProcessMining.Common.Model.Config;
using Temporalio.Activities;
using UiPath.ProcessMining.Core.Activities;
using Temporalio.Worker.Tuning;

namespace UiPath.ProcessMining.Core.Extensions;

public static class TemporalConfigurationExtensions
{
    public static IServiceCollection ConfigureTemporalClient(this IServiceCollection services,
        IConfiguration configuration)
    {
        var temporalOptions = GetTemporalOptions(configuration);

        if (!temporalOptions.Enabled)
            return services;

        
        // The credential is created even without a scope, and both token retriever instances below
        // share it.
        var credential = AzureCredentialHelper.CreateCredential();
        if (temporalOptions.Scope != null)
        {

            services.AddHostedService<TemporalTokenRefreshService>();
            // The factory captures the credential and the scope string, so every resolution
            // returns the same retriever built from them.
            services.AddSingleton<ITemporalTokenRetrieverService>(sp =>
                new TemporalTokenRetrieverService(credential, temporalOptions.Scope.ToString()!));
        }

        
        services.AddTemporalClient(options =>
        {
            options.TargetHost = temporalOptions.HostAndPort;
            options.Namespace = temporalOptions.Namespace;
            if (temporalOptions.Scope != null)
            {
                // This is a separate retriever from the DI singleton, and its token is fetched
                // synchronously inside the options delegate. As a result, ApiKey holds whatever
                // token was valid when the options were built.
                var temporalTokenRetrieverService = new TemporalTokenRetrieverService(credential, temporalOptions.Scope.ToString()!);
                
                var token = temporalTokenRetrieverService.GetAccessToken();
                options.ApiKey = token.Token;
            }
            
            if (temporalOptions.IsHttps)
            {
                // A non-null TlsOptions turns on TLS with default settings, and without it the
                // connection is plaintext.
                options.Tls = new TlsOptions();
            }

            // This builds its own console logger factory with timestamps and an Information
            // minimum, separate from the host's logging setup.
            options.LoggerFactory = LoggerFactory.Create(builder =>
                builder.AddSimpleConsole(a => a.TimestampFormat = "[MM/dd/yyyy HH:mm:ss]")
                    .SetMinimumLevel(LogLevel.Information));
        });

        return services;
    }


    public static IServiceCollection ConfigureTemporalDbtWorker(this IServiceCollection services,
        IConfiguration configuration)
    {
        var temporalOptions = GetTemporalOptions(configuration);

        if (!temporalOptions.Enabled)
            return services;

        
        services.AddHostedTemporalWorker(configuration.GetTemporalQueues().DbtExecTaskQueue)
            .AddScopedActivities<DbtActivities>()
            .ConfigureOptions(options =>
            {
                // With one slot each, dbt executions on this worker process run strictly one after
                // another.
                options.MaxConcurrentActivities = 1;
                options.MaxConcurrentWorkflowTasks = 1;
            });

        Console.WriteLine($"Dbt worker with one slot");
        
        return services;
    }

    private static TemporalOptions GetTemporalOptions(IConfiguration configuration)
    {
        var temporalConfSection = configuration.GetSection("Temporal");

        // A missing or empty section falls back to a default-constructed options object instead of
        // null.
        return temporalConfSection.Get<TemporalOptions>() ?? new TemporalOptions();
    }

    private static TemporalQueues GetTemporalQueues(this IConfiguration configuration)
    {
        var section = configuration.GetSection("TemporalQueues");

        var temporalQueuesOptions = section.Get<TemporalQueuesOptions>() ?? new TemporalQueuesOptions();

        return temporalQueuesOptions.TemporalQueues;
    }
}
