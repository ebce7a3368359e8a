/*
 * Compiles an AST node into a parameterized query for the data pipeline.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Services.Query.Execution;

public interface IDataPipelineQueryCompiler
{
    ParameterizedQuery Compile(INode query);
}
