/*
 * Compiles a query syntax tree into a Dapper CommandDefinition. The base compiler yields command
 * text and parameters, each parameter is added by name to DynamicParameters, and the caller's
 * cancellation token is carried on the command.
 */
using System.Diagnostics;

using Dapper;

using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Ast.Transform;

namespace UiPath.ProcessMining.Core.Services.Query.Execution;

public class DataQueryCompiler(ISqlTargetTransformerService sqlTargetTransformerService)
    : SqlCompilerBase, IDataQueryCompiler
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ISqlTargetTransformerService _sqlTargetTransformerService = sqlTargetTransformerService;

    public CommandDefinition Compile(INode query, CancellationToken cancellationToken)
    {
        var rawQueryData = Compile(query, _sqlTargetTransformerService);

        var dynamicParameters = new DynamicParameters();
        foreach (var parameter in rawQueryData.Parameters)
        {
            // A database type is passed only when the constant is null, taken from the parameter's
            // type, because a null value carries no type; for non-null values Dapper infers the
            // type from the value.
            dynamicParameters.Add(parameter.Name, parameter.Constant,
                parameter.Constant is not null ? null : parameter.Type.RepresentativeDatabaseType);
        }

        return new CommandDefinition(rawQueryData.CommandText, dynamicParameters, cancellationToken: cancellationToken);
    }
}
