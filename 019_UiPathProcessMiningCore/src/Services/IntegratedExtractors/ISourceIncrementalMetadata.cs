/*
 * Picks the column used for incremental extraction from a table's fields.
 */
namespace UiPath.ProcessMining.Core.Services.IntegratedExtractors;

public interface ISourceIncrementalMetadata
{
    string IncrementalColumnForTable(string tableName, ISet<string> fields);
}
