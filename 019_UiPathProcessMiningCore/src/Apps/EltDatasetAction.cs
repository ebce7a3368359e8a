/*
 * Declares two positional records that carry data-pipeline identifiers as plain values. One pairs
 * an optional dataset id with an optional datasink id. The other names an event log table and the
 * fields that hold each event attribute, with Newtonsoft.Json attributes deciding which properties
 * are written out.
 */
using Newtonsoft.Json;
using UiPath.ProcessMining.Core.Model.DataPipeline;

namespace UiPath.ProcessMining.Core.Apps;

/// <summary>
/// Either id, or both, may be null, so callers must check each one before use. Being a record, two
/// instances compare equal when both ids match.
/// </summary>
public record EltWorkspaceInfo(DatasetId? DatasetId, DatasinkId? DatasinkId);

/// <summary>
/// Table, Activity, End and ThroughputTime have no default values, so they must be given on
/// construction; every other field defaults to null. On each property, NullValueHandling.Ignore
/// drops null values from the serialized JSON. DefaultValueHandling.IgnoreAndPopulate also leaves
/// out values equal to their default, and on reading it fills absent properties with that default.
/// A record with only the four required fields therefore serializes to just those keys.
/// </summary>
public record EventLogDefinitionDto(
   [property: JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
   string Table
   , [property: JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
   FieldId Activity
   , [property: JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
   FieldId End
   , [property: JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
   FieldId ThroughputTime
   , [property: JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
   FieldId? Order = null
   , [property: JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
   FieldId? Start = null
   , [property: JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
   FieldId? User = null
   , [property: JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
   FieldId? ProcessingTime = null
   , [property: JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
   FieldId? Automated = null
   , [property: JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
   FieldId? EventCost = null
   , [property: JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
   FieldId? CaseSequenceIndex = null
   , [property: JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
   FieldId? NodeId = null
   , [property: JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
   FieldId? NodeType = null
   , [property: JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
   FieldId? CycleTime = null
   , [property: JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
   FieldId? EventState = null
   , [property: JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
   FieldId? PtsJobId = null
   , [property: JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
   FieldId? ActionCenterTaskId = null
   , [property: JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
   FieldId? ParentEventId = null
);
