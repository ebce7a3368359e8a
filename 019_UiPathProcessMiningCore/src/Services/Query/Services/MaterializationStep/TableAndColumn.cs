/*
 * Pairs a table name with a column identifier; as a record, two instances are equal when both
 * parts match.
 */
using UiPath.ProcessMining.Core.Apps.DataModel;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep
{
    public record TableAndColumn(string Table, ColumnId ColumnId);
}
