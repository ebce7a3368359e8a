/*
 * Defines the abstract base for JSON filter descriptions, which picks a concrete filter record
 * from the Kind field and hands it the shared ByCase, Invert and DisplayType settings. Each
 * concrete record turns itself into a query-model Filter through ToModel, using the resolver it is
 * given.
 */
using JsonSubTypes;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using UiPath.ProcessMining.Core.Model.Queries;

namespace UiPath.ProcessMining.Core.Filters;

/// <summary>
/// Kind values not listed here deserialize as UnknownFilterDto, and a JSON property the chosen
/// record lacks makes deserialization fail.
/// </summary>
[JsonConverter(typeof(JsonSubtypes), nameof(Kind))]
[JsonSubtypes.KnownSubType(typeof(ValueFilterDto<>), Util.FilterKind.ValueFilter)]
[JsonSubtypes.KnownSubType(typeof(RangeFilterDto<,>), Util.FilterKind.RangeFilter)]
[JsonSubtypes.KnownSubType(typeof(SearchFilterDto), Util.FilterKind.SearchFilter)]
[JsonSubtypes.KnownSubType(typeof(DirectlyFollowsFilterDto), Util.FilterKind.DirectlyFollowsFilter)]
[JsonSubtypes.KnownSubType(typeof(IndirectlyFollowsFilterDto), Util.FilterKind.IndirectlyFollowsFilter)]
[JsonSubtypes.KnownSubType(typeof(ActivityCountFilterDto), Util.FilterKind.ActivityCountFilter)]
[JsonSubtypes.KnownSubType(typeof(TableWithFilterDto), Util.FilterKind.TableWith)]
[JsonSubtypes.KnownSubType(typeof(SamplingFilterDto), Util.FilterKind.Sampling)]
[JsonSubtypes.KnownSubType(typeof(ProcessCroppingFilterDto), Util.FilterKind.ProcessCropping)]
[JsonSubtypes.KnownSubType(typeof(NodeVariantFilterDto), Util.FilterKind.NodeVariantFilter)]
[JsonSubtypes.KnownSubType(typeof(EdgeVariantFilterDto), Util.FilterKind.EdgeVariantFilter)]
[JsonSubtypes.KnownSubType(typeof(PrimaryKeyFilterDto), Util.FilterKind.PrimaryKeyFilter)]
[JsonSubtypes.KnownSubType(typeof(ActivityFilterDto), Util.FilterKind.ActivityFilter)]
[JsonSubtypes.FallBackSubType(typeof(UnknownFilterDto))]
[JsonObject(MissingMemberHandling = MissingMemberHandling.Error)]
public abstract record FilterDto
{
    /// <summary>
    /// Read and written as the enum member's name, not its integer value.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public abstract Util.FilterKind Kind { get; }
    public abstract Filter ToModel(IAppObjectResolver resolver);

    /// <summary>
    /// Nullable, so a missing JSON value stays null and is distinct from an explicit false.
    /// </summary>
    public bool? ByCase { get; init; }

    /// <summary>
    /// Defaults to false when the JSON omits it.
    /// </summary>
    public bool Invert { get; init; }

    public string DisplayType { get; init; }
}
