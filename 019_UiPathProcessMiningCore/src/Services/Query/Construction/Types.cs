/*
 * Declares records pairing a query field with a CTE alias prefix and alias, or with an optional
 * aggregate.
 */
using UiPath.ProcessMining.Core.Model.Queries.Expressions.Aggregates;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Services.Query.Construction;

/// <summary>
/// Record equality compares Id, Prefix and Alias by value.
/// </summary>
public record IdAliasTuple(Apps.FieldId Id, CteAlias Prefix, string Alias);

public record AggregateField(
    EphemeralField Field,
    Aggregate?     Aggregate);
