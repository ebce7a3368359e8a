using UiPath.ProcessMining.Core.Model.Queries;

namespace UiPath.ProcessMining.Core.Entities;

/// <summary>
/// A saved set of filters of a stage; the filters are stored as JSON.
/// </summary>
public class FilterCollection
{
    public FilterCollection()
    {
    }

    public FilterCollection(FilterCollectionId filterCollectionId, StageId stageId, FilterSpecDto filters)
    {
        FilterCollectionId = filterCollectionId;
        StageId = stageId;
        Filters = filters;
    }

    public FilterCollectionId FilterCollectionId { get; set; }
    public StageId StageId { get; set; }
    public FilterSpecDto Filters { get; set; } = null!;
    public Stage Stage { get; set; } = null!;
}
