/*
 * Builds an IExtractionService for a connection, choosing the implementation from the connection's
 * type and resolving its dependencies from the DI container on each call. SAP services also
 * receive the extractor id, while SQL Server services also receive a blob accessor and
 * configuration. Both kinds get the connection, the agent client and a logger through required
 * init properties. Any other connection type throws NotSupportedException.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using OnpremDataExtractor.DataUpload;
using OnpremDataExtractor.ProcessMining;
using OnpremDataExtractor.SAP;
using OnpremDataExtractor.SQL;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model.IntegratedExtractors;

namespace OnpremDataExtractor;

public class ExtractionServiceFactory
{
    private readonly IServiceProvider _serviceProvider;

    public ExtractionServiceFactory(IServiceProvider serviceProvider)
    {
        _serviceProvider = serviceProvider;
    }

    /// <summary>
    /// A new service instance is built on every call, and extractorId is used only for SAP
    /// connections.
    /// </summary>
    public virtual IExtractionService CreateExtractionService(ExtractorId extractorId, Connection connection)
    {
        return connection.Type switch
        {
            ConnectionType.SAP => CreateSapConnection(extractorId, connection),
            ConnectionType.SqlServer => CreateSqlServerConnection(connection),
            _ => throw new NotSupportedException($"Connection type {connection.Type} is not supported")
        };
    }

    private SapExtractionService CreateSapConnection(ExtractorId extractorId, Connection connection)
    {
        // Get required dependencies
        var sapXuApiService = _serviceProvider.GetRequiredService<ISapXuApiService>();
        // GetRequiredService throws InvalidOperationException when a service is not registered, so
        // a missing registration fails here rather than during extraction.
        var agentConnectionClient = _serviceProvider.GetRequiredService<IAgentConnectionClient>(); 
        // The logger is typed by the concrete service, so its log category names
        // SapExtractionService.
        var logger = _serviceProvider.GetRequiredService<ILogger<SapExtractionService>>();

        // Create and return SAP provider
        return new SapExtractionService(extractorId, sapXuApiService)
        {
            Connection = connection,
            AgentConnectionClient = agentConnectionClient,
            Logger = logger
        };
    }

    private SqlServerExtractionService CreateSqlServerConnection(Connection connection)
    {
        // Get required dependencies
        var sqlDiscoveryClient = _serviceProvider.GetRequiredService<ISqlServerTableDiscoveryClient>();
        var agentConnectionClient = _serviceProvider.GetRequiredService<IAgentConnectionClient>(); 
        // The blob accessor and configuration are passed only to the SQL Server service; the SAP
        // path does not resolve them.
        var blobAccessor = _serviceProvider.GetRequiredService<IBlobAccessor>();
        var configuration = _serviceProvider.GetRequiredService<IConfiguration>();
        var logger = _serviceProvider.GetRequiredService<ILogger<SqlServerExtractionService>>();

        // Create and return SQL Server provider
        return new SqlServerExtractionService(sqlDiscoveryClient, blobAccessor, configuration)
        {
            Connection = connection,
            AgentConnectionClient = agentConnectionClient,
            Logger = logger
        };
    }
}
