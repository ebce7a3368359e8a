/*
 * Supplies the millisecond keyword as a unit for timestamp differences.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public partial record MilliSecondUnit : Node, ITimeStampDiffUnit
{
    public sealed override SqlFragment ToSql() => new("millisecond");
}
