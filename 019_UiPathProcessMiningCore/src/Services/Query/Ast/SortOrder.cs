/*
 * Sort direction used in query ordering, ascending or descending.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public enum SortOrder
{
    Ascending,
    Descending
}
