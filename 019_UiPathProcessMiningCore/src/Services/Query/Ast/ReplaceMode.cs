/*
 * Index kinds, and modes for handling an existing object that is being replaced.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public enum IndexMode
{
    None,
    ColumnStore
}

public enum ReplaceMode
{
    None,
    Replace,
    KeepExisting
}
