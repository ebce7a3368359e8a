/*
 * Builds a common table expression that exposes the physical columns of one or more requested
 * tables to a query. Callers first pass each field to TryMakeAvailable, which records usable
 * columns in UsedFields or falls back to a null-valued extra column. TryLookup then resolves
 * fields that were already made available. Build runs last and picks the smallest source that
 * covers the recorded fields: the plain join of the requested tables, a select over them, or a
 * full outer join across all reachable tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.Optimizations;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Services.Query.Construction;

public class ColumnFieldSourceSubQuery : ISubQuery
{
    public HashSet<ColumnField> UsedFields { get; } = new();

    private readonly ISet<Table> _requestedTables;
    private readonly ISet<Table> _reachableTables;
    private readonly ISet<Table> _allowedTables;
    private readonly CteAlias _alias;
    private readonly TableGraphJoinBuilder _from;
    private readonly TableGraphJoinBuilder _join;
    private readonly CustomExpressionFieldBuilder _extraFields;

    public ColumnFieldSourceSubQuery(ICollection<Table> tables,
        AllowedTables allowed,
        TableGraph tableGraph,
        IEnumerable<OptimizationMaterializedJoin> materializedJoins)
    {
        _requestedTables = tables.ToHashSet();
        // Reachable tables are those in the minimal spanning tree that connects the requested
        // tables, plus every table that each of them can be simply joined to.
        _reachableTables = tableGraph.TablesMinimalSpanningTree(_requestedTables)
            .SelectMany(tableGraph.GetAvailableTablesForSimpleJoin).ToHashSet();

        _alias = new(QueryConstants.ReservedName("ColumnFieldSource:" + tables.FirstOrDefault()?.Id));

        // The switch has no default arm, so an AllowedTables value other than these two throws
        // when the object is constructed.
        _allowedTables = allowed switch
        {
            AllowedTables.OnlyGivenTable => _requestedTables,
            AllowedTables.AllReachableTables => _reachableTables,
        };

        // _join spans all reachable tables and may use the materialized joins, while _from only
        // joins the requested tables and gets an empty list of them.
        _join = new(_reachableTables, tableGraph, JoinType.FullOuter, materializedJoins.ToList());
        _from = new(_requestedTables, tableGraph, JoinType.FullOuter, new());
        _extraFields = new CustomExpressionFieldBuilder(_alias);
    }

    public ColumnFieldSourceSubQuery(Table table, AllowedTables allowed, TableGraph tableGraph, IEnumerable<OptimizationMaterializedJoin> materializedJoins)
        : this(new[] { table }, allowed, tableGraph, materializedJoins)
    { }

    public IExpression TryMakeAvailable(IField field)
    {
        if (field is not ColumnField cf) return null;
        // A null result means this source cannot provide the field.
        if (!_allowedTables.Contains(field.Table))
            return null;

        // A column is exposed only if it exists, is not restricted and its database type suits its
        // data kind; any other field becomes a null expression column.
        if (field.Exists && !cf.IsRestricted && DatabaseTypeValidation.IsValidDatabaseTypeForFieldKind(cf.DatabaseType, field.DataKind))
        {
            UsedFields.Add(cf);
            return new CteColumnReference(_alias, Alias(cf).Value);
        }

        return _extraFields.NullForField(field);
    }

    public IExpression TryLookup(IField field) =>
        field switch
        {
            ColumnField cf when UsedFields.Contains(cf) => new CteColumnReference(_alias, Alias(cf).Value),
            ColumnField cf => _extraFields.TryLookup(cf),
            _ => null
        };

    public ITableSource Build()
    {
        if (UsedFields.Count == 0 && !_extraFields.Columns.Any())
            return _from.Build();

        if (UsedFields.Count == 0)
            return new InlineCommonTableExpression(
                _alias, new SelectClause(null, [.. _extraFields.Columns], new From(_from.Build()), null, null, null, null, null)
                );

        var tables = UsedFields.Select(f => f.Table).Distinct();
        // When every used field comes from the single requested table, no join to other tables is
        // needed. For example, requesting only a cases table and using two of its columns selects
        // straight from _from.
        if (tables.Count() == 1 && _requestedTables.Count == 1 && tables.Single() == _requestedTables.Single())
            return new InlineCommonTableExpression(
                _alias, new SelectClause(null, CastWhenNeededForJoinCompatibility(_from), new From(_from.Build()), null, null, null, null, null)
                );

        return new InlineCommonTableExpression(
            _alias, new SelectClause(null, CastWhenNeededForJoinCompatibility(_join), new From(_join.Build()),
                _reachableTables.Count != _requestedTables.Count
                    ? new Where(new OrNode(_requestedTables.Select<Table, IBooleanExpression>(t =>
                    {
                        return t.PrimaryKey switch
                        {
                            null => new ConstantTrue(),
                            { Exists: false } => new ConstantFalse(),
                            _ => new Not(new IsNullOperator(_join.LookupColumnField(t.PrimaryKey))),
                        };
                    }).ToList()))
                    : null,
                null, null, null, null)
            );
    }

    /// <summary>
    /// With several allowed tables, names are prefixed to avoid collisions. For example, table Id
    /// "Cases" with column "Id" becomes "Cases__Id".
    /// </summary>
    private ColumnAlias Alias(ColumnField f) =>
        _allowedTables.Count == 1 ? new(f.Column) : new($"{f.Table.Id}__{f.Column}");

    private IReadOnlyCollection<IColumn> CastWhenNeededForJoinCompatibility(TableGraphJoinBuilder source)
    {
        List<IColumn> used = new();
        // Rows are deduplicated by DbId so each physical column is selected once. Nominal and
        // ordinal values stored as non-text types are cast to text.
        used.AddRange(UsedFields.DistinctBy(f => f.DbId).Select(x => x.DataKind switch
        {
            DataKind.Nominal when x.DatabaseType is not ColumnDataType.Text
                => new ColumnExpression(new Cast(source.LookupColumnField(x), new DataTypeText()), Alias(x)),
            DataKind.Ordinal when x.DatabaseType is not ColumnDataType.Text
                => new ColumnExpression(new Cast(source.LookupColumnField(x), new DataTypeText()), Alias(x)),
            _ => new ColumnExpression(source.LookupColumnField(x), Alias(x)),
        }));

        // Null-valued extra columns follow the real ones.
        used.AddRange(_extraFields.Columns);

        return used;
    }
}
