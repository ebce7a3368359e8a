/*
 * Carries an edit-mode action; Newtonsoft deserialization fails when Action is missing or null.
 */
using Newtonsoft.Json;

namespace UiPath.ProcessMining.Core.Dto;

public record EditModeDto([JsonProperty(Required = Required.Always)] EditModeAction Action);
