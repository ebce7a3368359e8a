using UiPath.ProcessMining.Core.Services.Query.Execution;

namespace UiPath.ProcessMining.Core.Services.Query.Ast.Transform;

/// <summary>
/// Turns a tree into the command text of the target dialect and the parameters it binds.
/// </summary>
public abstract class SqlCompilerBase
{
    /// <summary>
    /// Parameters come in the order the transform numbered them, each distinct value once.
    /// </summary>
    protected static RawQueryData Compile(INode query, ISqlTargetTransformerService sqlTargetTransformerService)
    {
        var target = sqlTargetTransformerService.Transform(query);
        return new RawQueryData(target.ToSql().Sql, target.Collect<NamedParameterValue>());
    }
}
