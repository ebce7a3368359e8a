/*
 * Emits a date-time literal as a string cast to DATETIME2, formatted with the round-trip pattern
 * under invariant culture so the output does not depend on the current culture.
 */
using System.Globalization;

namespace UiPath.ProcessMining.Core.Services.Query.Ast.SqlServer;

public record class ConstantDateTime(DateTime Value) : Node, IConstant
{
    public override sealed SqlFragment ToSql() => new($"CAST('{new SqlFragment(Value.ToString("o", CultureInfo.InvariantCulture))}' AS DATETIME2)");

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;

        var childHandledValue = Value;

        return vf(changed ? new ConstantDateTime(childHandledValue) : this);
    }
}
