using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Model.Queries;

namespace UiPath.ProcessMining.Core.Services.Query.Services.Query;

public partial class QueryService
{
    /// <summary>The key of the last row of the previous page for one sort column.</summary>
    public record PaginationInfo(IField Column, object? Value, SortDirection Direction);
}
