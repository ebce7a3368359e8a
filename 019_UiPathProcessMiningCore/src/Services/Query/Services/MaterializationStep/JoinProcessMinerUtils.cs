using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Constants;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

/// <summary>
/// Field ids of the columns of the tables the process miner writes.
/// </summary>
public static class JoinProcessMinerUtils
{
    /// <summary>The internal field id of a mined table's column, the same on every run.</summary>
    public static FieldId GetInternalPmtFieldId(string minedTable, ColumnId column) =>
        Utils.GenerateInternalFieldId(QueryConstants.PmtPrefixed(minedTable), column);

    /// <summary>The field id of a mined table's column that an app with processes shows as a process field.</summary>
    public static FieldId GetProcessPmtFieldId(string minedTable, ColumnId column) =>
        new($"{minedTable}__{column.Value}");
}
