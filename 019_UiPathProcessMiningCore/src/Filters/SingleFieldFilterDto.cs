/*
 * Base record for filters that act on a single field, identified by Dimension, which defaults to
 * FieldId.Empty.
 */
using JsonSubTypes;

using Newtonsoft.Json;

using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Filters.Util;
using UiPath.ProcessMining.Core.Model.Queries;

namespace UiPath.ProcessMining.Core.Filters;

public abstract record SingleFieldFilterDto : FilterDto
{
    public FieldId Dimension { get; init; } = FieldId.Empty;
}
