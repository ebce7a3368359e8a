/*
 * Gathers fields bound to custom expressions under one CTE alias and hands out column references
 * into that CTE. Columns turns the stored expressions into the CTE's select list, so every field
 * must be registered before Columns is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

namespace UiPath.ProcessMining.Core.Services.Query.Construction;

public record CustomExpressionFieldBuilder(CteAlias Alias) : IFieldLookup
{
    private readonly Dictionary<IField, (IExpression expr, string alias)> _fields = new();

    public IEnumerable<IColumn> Columns
        => _fields.Values.Select(@field => new ColumnExpression(@field.expr, new(@field.alias)));

    public IExpression MakeAvailable(IField field, IExpression expression)
    {
        var alias = ISubQuery.Alias(field);
        // A first call stores the pair, so the check below passes. A repeat with an equal
        // expression returns the same reference, and a different expression throws.
        if (!_fields.TryGetValue(field, out var entry))
            _fields[field] = entry = (expression, alias);
        if (entry.expr.Equals(expression) && entry.alias.Equals(alias))
            return new CteColumnReference(Alias, entry.alias);
        throw new InvalidOperationException(
            $"{nameof(CustomExpressionFieldBuilder)}: Fields with custom expressions can only be made available once");
    }

    /// <summary>
    /// Only reads and never registers. Returns null for a field not yet made available.
    /// </summary>
    public IExpression? TryLookup(IField field)
    {
        if (_fields.TryGetValue(field, out var entry))
            return new CteColumnReference(Alias, entry.alias);
        return null;
    }

    /// <summary>
    /// Makes the field available as a NULL of its column's type, for a field the query may not
    /// read.
    /// </summary>
    public IExpression NullForField(IField field)
        => MakeAvailable(field, field is ColumnField cf ? NonNullFields.CastFieldAsNull(cf) : new ConstantNull());
}
