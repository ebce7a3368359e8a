/*
 * Compiles data pipeline query trees for SQL Server with a compiler that the class builds itself,
 * using the SQL Server transformer. Unlike the Snowflake generator, it does not rewrite the
 * database or schema.
 */
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Database.SqlServer;
using UiPath.ProcessMining.Database;
using UiPath.ProcessMining.Core.Apps;
using Microsoft.Extensions.Options;
using UiPath.ProcessMining.Core.Services.Query.Execution;

namespace UiPath.ProcessMining.Core.Services.Query.Generation;

public partial class SqlServerDataPipelineQueryGenerator : IDataPipelineQueryGenerator
{
    /// <summary>
    /// Compiles for SQL Server; table names stay as the tree gives them.
    /// </summary>
    private readonly IDataPipelineQueryCompiler _compiler =
        new DataPipelineQueryCompiler(new Ast.Transform.SqlServerTransformerService());

    /// <summary>
    /// Compiles the tree as given, with no extra steps.
    /// </summary>
    public ParameterizedQuery GenerateQuery(INode query) => _compiler.Compile(query);
}

/// <summary>
/// Adds nothing of its own and only offers the same generator under the staging interface.
/// </summary>
public class SqlServerDataPipelineReadDbQueryGenerator() : SqlServerDataPipelineQueryGenerator, IDataPipelineStagingDbQueryGenerator { }
