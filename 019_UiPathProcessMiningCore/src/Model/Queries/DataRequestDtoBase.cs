/*
 * Base class for data-request DTOs, carrying process-graph and conformance flags, filters and sort
 * specs; filters and sort start out empty.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace UiPath.ProcessMining.Core.Model.Queries
{
    public abstract class DataRequestDtoBase
    {
        public virtual bool IsProcessGraph { get; init; }
        public bool IsConformance { get; init; }
        public FilterSpecDto Filters { get; init; } = new ();
        public IList<SortSpec> Sort { get; init; } = new List<SortSpec>();
    }
}
