/*
 * Compiles a query syntax tree to SQL through the base compiler and the target transformer, then
 * keeps only each parameter's constant value, in parameter order, alongside the command text to
 * form a ParameterizedQuery.
 */
using System.Diagnostics;

using Dapper;

using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Ast.Transform;

namespace UiPath.ProcessMining.Core.Services.Query.Execution;

public class DataPipelineQueryCompiler(ISqlTargetTransformerService sqlTargetTransformerService)
    : SqlCompilerBase, IDataPipelineQueryCompiler
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ISqlTargetTransformerService _sqlTargetTransformerService = sqlTargetTransformerService;

    public ParameterizedQuery Compile(INode query)
    {
        var rawQueryData = Compile(query, _sqlTargetTransformerService);

        // Parameter names and types are dropped here, so only the order of rawQueryData.Parameters
        // ties each value to its place in the command.
        var constantParameters = rawQueryData.Parameters.Select(x => x.Constant).ToList();

        return new ParameterizedQuery(constantParameters, rawQueryData.CommandText);
    }
}
