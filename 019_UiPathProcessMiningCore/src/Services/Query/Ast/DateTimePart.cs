/*
 * Date and time units that query AST nodes can use.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public enum DateTimePart
{
    YEAR,
    MONTH,
    DAY,
    WEEK,
    QUARTER,
    MILLISECOND,
    SECOND,
    MINUTE
}
