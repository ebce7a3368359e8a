/*
 * Persistence modes for tables: none, transient or temporary.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public enum TransientMode
{
    None,
    Transient,
    Temporary
}
