/*
 * Compiles an AST node into a Dapper CommandDefinition that carries the cancellation token.
 */
using Dapper;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Services.Query.Execution;

public interface IDataQueryCompiler
{
    CommandDefinition Compile(INode query, CancellationToken cancellationToken);
}
