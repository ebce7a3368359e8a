/*
 * Sort key: a field or string-named aggregate, a direction and an optional match prefix; unknown
 * JSON members are rejected.
 */
using Newtonsoft.Json;
using OneOf;
using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Model.Queries;

[JsonObject(MissingMemberHandling = MissingMemberHandling.Error)]
public record SortExpression(
    OneOf<IField, string> FieldOrAggregate,
    SortDirection Direction,
    string? MatchPrefix = null);
