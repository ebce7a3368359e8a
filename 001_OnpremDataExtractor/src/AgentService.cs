/*
 * Hosts the extractor as a Windows service. OnStart runs Main on a separate thread, and Main
 * builds the dependency-injection host, the configuration and the file logger before driving the
 * agent. Main loads the settings file, gives it a persisted extractor id, and registers every
 * configured connection through RegisterConnections. It then saves the returned ids and statuses
 * back to the same file. Finally it blocks in RunHeartbeatProtocol, which polls the server for
 * each connection and passes any offered extraction to ExtractionHandler, while the volatile
 * serviceRunning flag, cleared by OnStop, ends that loop.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using OnpremDataExtractor.DataUpload;
using OnpremDataExtractor.ProcessMining;
using OnpremDataExtractor.SAP;
using OnpremDataExtractor.SQL;
using Serilog;
using System.ComponentModel;
using System.ServiceProcess;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model.IntegratedExtractors;
using UiPath.Services.Authentication;

namespace OnpremDataExtractor;

public class AgentService : ServiceBase
{
    /// <summary>
    /// Pause between heartbeat rounds; RunHeartbeatProtocol multiplies it by 1000, giving a 30000
    /// ms Task.Delay.
    /// </summary>
    private const int heartbeatIntervalSeconds = 30;

    /// <summary>
    /// Written by the service control thread and read by the agent loop, hence volatile; the
    /// heartbeat loop checks it only at the top of each round.
    /// </summary>
    private volatile bool serviceRunning;
    private System.Threading.Thread? agentThread;
    private IContainer? components;

    public AgentService()
    {
        InitializeComponent();
        serviceRunning = false;
    }

    protected override void OnStart(string[] args)
    {
        // Main is started on its own thread so OnStart can return without waiting for
        // configuration, registration or the heartbeat loop.
        agentThread = new System.Threading.Thread(() => Main(args));
        // Set before Start so the heartbeat loop's first check of serviceRunning sees true.
        serviceRunning = true;
        agentThread.Start();
    }

    protected override void OnStop()
    {
        serviceRunning = false;
        // Join(60) waits at most 60 milliseconds, so OnStop does not wait for the loop, which
        // notices the cleared flag only after its current round and delay end.
        agentThread?.Join(60);
    }

    // Startup problems for Window Services are difficult to debug so running as console can make life easier
    // To debug set OnpremDataExtractor as Startup project in Solution properties, then in Debug properties:
    //      Application Arguments: "console"
    //      Environment Variables: "DOTNET_ENVIRONMENT" = "Development"
    public void RunAsConsole(string[] args)
    {
        // Goes through the same thread start and stop flag as the service, so console runs behave
        // like service runs.
        OnStart(args);
        Console.WriteLine("Press any key to exit...");
        Console.ReadLine();
        OnStop();
    }

    // Bootstrapping code adapted from https://learn.microsoft.com/en-us/dotnet/core/extensions/generic-host?tabs=hostbuilder
    public async void Main(string[] args)
    {
        var builder = Host.CreateApplicationBuilder(args);

        // BaseDirectory normally ends with a separator, so GetDirectoryName yields the application
        // folder itself; settings are read from there and later rewritten there by UpdateConfig.
        string configBasePath = Path.GetDirectoryName(System.AppContext.BaseDirectory)!;
        string configFileName = "appsettings.json";

        // In Development both the folder and the file name switch, and UpdateConfig then writes to
        // the Development file, leaving appsettings.json untouched.
        if (builder.Environment.IsDevelopment())
        {
            configBasePath = Directory.GetCurrentDirectory();
            configFileName = "appsettings.Development.json";
        }

        // Built apart from the host builder's own configuration; the file is required, so a
        // missing file throws at startup, and environment variables override values from the file.
        var configuration = new ConfigurationBuilder()
                            .SetBasePath(configBasePath!)
                            .AddJsonFile(configFileName, optional: false, reloadOnChange: true)
                            .AddEnvironmentVariables()
                            .Build();

        // The same instance is registered under both interfaces so services asking for either see
        // identical values.
        builder.Services.AddSingleton<IConfigurationRoot>(configuration);
        builder.Services.AddSingleton<IConfiguration>(configuration);

        // An empty or missing LogFilePath falls back to Logs/log.txt under the settings folder.
        var logFilePath = string.IsNullOrEmpty(configuration["LogFilePath"])
            ? Path.Combine(configBasePath, "Logs", "log.txt")
            : configuration["LogFilePath"];

        var logFileDir = Path.GetDirectoryName(logFilePath);

        // The sink may be given a folder that does not exist yet, so it is created first; a bare
        // file name has no directory part and is skipped.
        if (!string.IsNullOrEmpty(logFileDir) && !Directory.Exists(logFileDir))
        {
            Directory.CreateDirectory(logFileDir);
        }

        // Daily rolling keeps at most 31 files, and each file is capped at 1024*1024*1024 bytes.
        Log.Logger = new LoggerConfiguration()
            .WriteTo.Console(outputTemplate: "[{Timestamp:HH:mm:ss} {Level:u3}] {Message:lj}{NewLine}{Exception}")
            .WriteTo.File(
                path: logFilePath!,
                rollingInterval: RollingInterval.Day,
                outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message:lj}{NewLine}{Exception}",
                retainedFileCountLimit: 31,
                fileSizeLimitBytes: 1024 * 1024 * 1024) // 1GB
            .CreateLogger();

        // Register Serilog to the .NET logging pipeline
        builder.Services.AddSerilog();

        // Session level or global memory cache
        builder.Services.AddMemoryCache();

        // For UiPathSessionCache
        builder.Services.AddHttpContextAccessor();

        // Provides access to UiPathRequestContext.ClientContext and ClientContext.TenantId
        builder.Services.AddSingleton<IUiPathRequestContext, UiPathRequestContext>();

        // Typed client: the container builds SapXuApiService with an HttpClient whose relative
        // requests resolve against this base address.
        builder.Services.AddHttpClient<ISapXuApiService, SapXuApiService>(client =>
                {
                    client.BaseAddress = new Uri("http://localhost:1337");
                });

        builder.Services.AddSingleton<ISqlServerTableDiscoveryClient, SqlServerTableDiscoveryClient>();
        builder.Services.AddSingleton<IAgentConnectionClient, AgentConnectionClient>();
        builder.Services.AddSingleton<IBlobAccessor, BlobAccessor>();
        builder.Services.AddSingleton<ExtractionServiceFactory>();
        builder.Services.AddSingleton<ExtractionHandler>();

        var host = builder.Build();

        try
        {
            var extractionServiceFactory = host.Services.GetRequiredService<ExtractionServiceFactory>();
            var agentConnectionClient = host.Services.GetRequiredService<IAgentConnectionClient>();
            var extractionHandler = host.Services.GetRequiredService<ExtractionHandler>();

            var logger = Log.Logger;

            logger.Information("Data extractor starting...");

            // Load and update appsettings.json
            var appsettings = LoadAppSettings(configBasePath, configFileName);
            // The id is generated once and saved right away, so later restarts reuse it instead of
            // presenting a new extractor.
            if (appsettings.ExtractorId is null)
            {
                appsettings.ExtractorId = new ExtractorId(Guid.NewGuid());
            }
            // Writing back also re-encrypts every connection string, so plain-text values put into
            // the file are stored encrypted after the first start.
            UpdateConfig(configBasePath, configFileName, appsettings);


            // v1: There should be only 1 connection (but keep handling collection logic so easy to extend to multiple connections in the future)
            appsettings.Connections = await RegisterConnections(
                                                appsettings.ExtractorId!.Value,
                                                appsettings.Connections ?? [],
                                                extractionServiceFactory,
                                                agentConnectionClient,
                                                logger);
            // Saved again so server-assigned connection ids survive a restart; Status is not
            // written by the converter and comes back null on the next load.
            UpdateConfig(configBasePath, configFileName, appsettings);

            // Start the heartbeat protocol which manages data extractions, blocks indefinitely until service stopped
            await RunHeartbeatProtocol(
                       appsettings.ExtractorId!.Value,
                       appsettings.Connections!,
                       agentConnectionClient,
                       extractionHandler,
                       extractionServiceFactory,
                       logger);
        }
        finally
        {
            host?.Dispose();
        }
    }

    /// <summary>
    /// Registers each connection with the server and validates it locally, changing the array's
    /// elements in place and returning the same array.
    /// </summary>
    public async Task<Connection[]> RegisterConnections(
        ExtractorId extractorId,
        Connection[] connections,
        ExtractionServiceFactory extractionServiceFactory,
        IAgentConnectionClient agentConnectionClient,
        Serilog.ILogger logger)
    {
        foreach (var connection in connections)
        {
            // A connection without an id is first registered as Pending with no tables so it gets
            // an id, even if its type later proves unsupported.
            if (connection.Id is null)
            {
                connection.Id = await agentConnectionClient.RegisterAgent(
                                        connection,
                                        ConnectionStatus.Pending,
                                        new ConnectionTablesDto([], 0));
            }

            var tables = new ConnectionTablesDto([], 0);
            var connectionStatus = ConnectionStatus.Valid;

            try
            {
                var extractionService = extractionServiceFactory.CreateExtractionService(extractorId, connection);

                // A false result marks the connection Error without fetching table metadata, so it
                // is registered with an empty table list.
                if (!await extractionService.RegisterOrUpdateConnectionAsync())
                {
                    connectionStatus = ConnectionStatus.Error;
                }
                else
                {
                    tables = await extractionService.GetTableMetadataAsync();
                }
            }
            catch (NotSupportedException)
            {
                // Connection type not supported so skip
                logger.Information($"Skipping connection {connection.Name} ({connection.Type} not supported)");
                // Skipped connections keep a null Status, so RunHeartbeatProtocol never sends
                // heartbeats for them.
                continue;
            }
            catch (Exception e)
            {
                logger.Error(e, "Error registering connection " + connection.Name);
                connectionStatus = ConnectionStatus.Error;
            }

            // Update the connection status
            connection.Status = connectionStatus;

            // Always register the connection, even if its connection string is invalid, so we can report the error to the user
            connection.Id = await agentConnectionClient.RegisterAgent(connection, connectionStatus, tables);
            logger.Information($"Registered Connection: {connection.Id}, Status: {connectionStatus}");
        }

        return connections;
    }

    // Every N seconds send a heartbeat for each connection.  The response indicates whether to start a extraction.
    public async Task RunHeartbeatProtocol(
        ExtractorId extractorId,
        Connection[] connections,
        IAgentConnectionClient agentConnectionClient,
        ExtractionHandler extractionHandler,
        ExtractionServiceFactory extractionServiceFactory,
        Serilog.ILogger logger)
    {
        while (serviceRunning)
        {
            // Only connections that RegisterConnections gave a status are polled; each of them
            // went through RegisterAgent, which is where the id read below comes from.
            foreach (var connection in connections.Where(c => c.Status is not null))
            {
                var heartbeatResp = await agentConnectionClient.SendHeartbeatAsync(connection.Id!.Value, connection.Status!.Value);

                // The extraction is awaited inline, so the remaining connections in this round and
                // the next delay wait until it finishes.
                if (heartbeatResp?.Extraction is not null && heartbeatResp?.SasUri is not null)
                {
                    await extractionHandler.ProcessExtraction(
                                    extractorId,
                                    heartbeatResp,
                                    connection,
                                    extractionServiceFactory);

                    // Connection state and configuration can only change between extractions
                    heartbeatResp = null;
                }
            }

            await Task.Delay(heartbeatIntervalSeconds * 1000);
        }
    }

    private static void UpdateConfig(string path, string filename, AppSettings appsettings)
    {
        var filepath = Path.Combine(path, filename);
        appsettings.ToFile(filepath);
    }

    private static AppSettings LoadAppSettings(string path, string filename)
    {
        var filepath = Path.Combine(path, filename);
        // Throws if the file is missing; FromFile applies the connection converter, which decrypts
        // connection strings.
        var appsettings = AppSettings.FromFile(Path.Combine(filepath));
        return appsettings;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        components = new Container();
        ServiceName = "AgentService";
    }
}
