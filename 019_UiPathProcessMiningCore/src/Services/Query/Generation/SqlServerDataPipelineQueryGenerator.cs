using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Database.SqlServer;
using UiPath.ProcessMining.Database;
using UiPath.ProcessMining.Core.Apps;
using Microsoft.Extensions.Options;
using UiPath.ProcessMining.Core.Services.Query.Execution;

namespace UiPath.ProcessMining.Core.Services.Query.Generation;

public partial class SqlServerDataPipelineQueryGenerator : IDataPipelineQueryGenerator
{
}

/// <summary>
/// Registered as the staging-db generator although named ReadDb, and adds no behaviour of its own.
/// </summary>
public class SqlServerDataPipelineReadDbQueryGenerator() : SqlServerDataPipelineQueryGenerator, IDataPipelineStagingDbQueryGenerator { }
