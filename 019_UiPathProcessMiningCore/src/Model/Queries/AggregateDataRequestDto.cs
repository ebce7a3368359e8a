/*
 * Carries the JSON body of an aggregate data request: group-by fields, metrics, optional binning
 * and stacks, and export naming; unknown JSON members raise a deserialization error instead of
 * being ignored.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Services.Query.Execution;

namespace UiPath.ProcessMining.Core.Model.Queries
{
    [JsonObject(MissingMemberHandling = MissingMemberHandling.Error)]
    public class AggregateDataRequestDto : DataRequestDtoBase
    {
        /// <summary>
        /// The collections default to empty, so an omitted property yields an empty collection, not
        /// null.
        /// </summary>
        public IList<FieldId> GroupBy { get; init; } = new List<FieldId>();

        public IList<MetricDto> Aggregates { get; init; } = new List<MetricDto>();

        public BinningSpecDto? Binning { get; init; }

        public bool ShowNonMatchingNullRecord { get; init; } = false;

        public StacksDto? Stacks { get; init; }

        public Dictionary<string, string> ExportColumnNames { get; init; } = new();

        public List<string> ExportBinValues { get; init; } = new();
    }
}
