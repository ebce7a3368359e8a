/*
 * A JSON-mapped record that names the table and the fields for the from and to nodes and events of
 * process transitions, plus an optional waiting-time field. Newtonsoft attributes decide how
 * missing, null or default members are written and read.
 */
namespace UiPath.ProcessMining.Core.Apps;

using Newtonsoft.Json;
using System.ComponentModel;

/// <summary>
/// On writing, a property equal to its DefaultValue("") or to null is left out. On reading, a
/// missing property is filled with that default. WaitingTime has no DefaultValue attribute, so only
/// null is treated as its default.
/// </summary>
public record ProcessTransitionsDefinitionDto(
  [property: DefaultValue("")]
  [property: JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
  string? Table,

  [property: DefaultValue("")]
  [property: JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
  FieldId FromNodeId,

  [property: DefaultValue("")]
  [property: JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
  FieldId ToNodeId,

  [property: DefaultValue("")]
  [property: JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
  FieldId FromEventId,

  [property: DefaultValue("")]
  [property: JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
  FieldId ToEventId,

  [property: JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
  FieldId? WaitingTime = default);
