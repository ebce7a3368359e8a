/*
 * Builds SQL for the data pipeline on Snowflake. The query tree is rewritten to point at the
 * configured database and schema, then handed to the injected compiler. The settings come from a
 * named options section chosen by the constructor's caller.
 */
using Microsoft.Extensions.Options;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Database.Snowflake;

namespace UiPath.ProcessMining.Core.Services.Query.Generation;

public class SnowflakeDataPipelineQueryGenerator : IDataPipelineQueryGenerator
{
    private readonly IDataPipelineQueryCompiler _compiler;
    private readonly SnowflakeOptions _options;

    public SnowflakeDataPipelineQueryGenerator(
        string insightsDatabaseSectionName,
        IDataPipelineQueryCompiler compiler,
        IOptionsMonitor<SnowflakeOptions> options)
    {
        _compiler = compiler;
        // Get reads the named section once here, so option reloads after construction do not reach
        // this instance.
        _options = options.Get(insightsDatabaseSectionName);
    }

    public ParameterizedQuery GenerateQuery(INode query)
    {
        // The schema rewrite runs first and its result is then given the database, so both come
        // from the same options section.
        return _compiler.Compile(
            IQueryExecutor.TransformDatabase(
                _options.Db,
                IQueryExecutor.TransformSchema(_options.Schema, query)));
    }
}

/// <summary>
/// Fixes the section name to "InsightsStagingDb" and exposes the generator through the staging
/// interface.
/// </summary>
public class SnowflakeDataPipelineStagingDbQueryGenerator(
    IDataPipelineQueryCompiler compiler,
    IOptionsMonitor<SnowflakeOptions> options)
    : SnowflakeDataPipelineQueryGenerator("InsightsStagingDb", compiler, options),
        IDataPipelineStagingDbQueryGenerator
{ }
