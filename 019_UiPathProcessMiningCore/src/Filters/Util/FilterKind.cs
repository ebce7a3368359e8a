/*
 * Filter kinds that Newtonsoft's StringEnumConverter writes and reads as their EnumMember strings,
 * so DirectlyFollowsFilter appears in JSON as "directlyfollows". A member with no EnumMember would
 * use its own name instead.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace UiPath.ProcessMining.Core.Filters.Util;

/// <summary>
/// Changing an EnumMember string changes the JSON form, while renaming a member leaves it the same;
/// stored or sent filters depend on these strings.
/// </summary>
[JsonConverter(typeof(StringEnumConverter))]
public enum FilterKind
{
    [EnumMember(Value = "values")]
    ValueFilter,

    [EnumMember(Value = "range")] RangeFilter,

    [EnumMember(Value = "search")] SearchFilter,

    [EnumMember(Value = "directlyfollows")]
    DirectlyFollowsFilter,

    [EnumMember(Value = "indirectlyfollows")]
    IndirectlyFollowsFilter,

    [EnumMember(Value = "activitycount")] ActivityCountFilter,

    [EnumMember(Value = "tablewith")] TableWith,

    [EnumMember(Value = "sampling")] Sampling,

    [EnumMember(Value = "processcropping")]
    ProcessCropping,

    [EnumMember(Value = "nodevariant")] NodeVariantFilter,

    [EnumMember(Value = "edgevariant")] EdgeVariantFilter,

    [EnumMember(Value = "primarykey")] PrimaryKeyFilter,

    [EnumMember(Value = "activity")] ActivityFilter,
}
