/*
 * Turns queried rows, each a name-to-value map, into lists of values keyed by string for a
 * request.
 */
using UiPath.ProcessMining.Core.Model.Queries;

namespace UiPath.ProcessMining.Core.Services.Query.Execution;

public interface IRecordsToResponseFormatter
{
    IDictionary<string, List<object>> Format(DataRequestBase request, IEnumerable<IDictionary<string, object?>> queriedData);
}
