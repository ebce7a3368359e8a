/*
 * Builds a UNION ALL common table expression over several inputs and serves its fields as CTE
 * column references. TryMakeAvailable registers a field only if it resolves in every input. Build
 * then emits one SELECT per input that has a used field, listing all registered fields under their
 * aliases. Fields must therefore be registered before Build is called.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

namespace UiPath.ProcessMining.Core.Services.Query.Construction;

public class UnionAllSubQuery : ISubQuery
{
    private readonly IList<UnionSourceEntryBase> _inputs;
    /// <summary>
    /// Registered fields; each SELECT in one Build walks this same unchanged set, so the UNION ALL
    /// branches list their columns in matching positions.
    /// </summary>
    private readonly HashSet<IField> _fields = [];

    public UnionAllSubQuery(string name, IEnumerable<UnionSourceEntryBase> inputs)
    {
        _inputs = inputs.ToList();
        Alias = new CteAlias(QueryConstants.ReservedName($"UnionAllSubQuery:{name}"));

        // Returns before the check below, because All over an empty list is true and would throw.
        if (_inputs.Count == 0)
            return;

        // Throws when every input is a UnionSourceEntry with null fields; at least one input must
        // be of another kind or have no null fields.
        if (_inputs.All(i => i is UnionSourceEntry { NullFields.Count: > 0 }))
            throw new InvalidOperationException("Multiple tables allow null fields");
    }

    public CteAlias Alias { get; private init; }

    public ITableSource Build()
    {
        var unionClauses =
            _inputs.Where(i => i.HasUsedField)
                .Select(input => new SelectClause(
                    null,
                    _fields.Select(f => new ColumnExpression(input.GetFieldRef(f), new ColumnAlias(ISubQuery.Alias(f)))).ToList(),
                    new From(input.Input.Build())))
                .ToList<ISelect>();

        // When no input contributes, a single SELECT of nulls keeps the CTE's columns defined.
        if (unionClauses.Count == 0)
        {
            unionClauses =
            [
                new SelectClause(
                    null,
                    _fields.Select(
                        f =>
                        {
                            // Column fields get a typed null through
                            // NonNullFields.CastFieldAsNull; any other field gets an untyped
                            // constant null.
                            IExpression expr = f is ColumnField cf
                                ? NonNullFields.CastFieldAsNull(cf)
                                : new ConstantNull();

                            return new ColumnExpression(expr, new ColumnAlias(ISubQuery.Alias(f)));
                        }).ToList())
            ];
        }

        var union = new UnionList(unionClauses);

        return new InlineCommonTableExpression(Alias, union);
    }

    public IExpression? TryLookup(IField field)
        => _fields.Contains(field)
            ? new CteColumnReference(Alias, ISubQuery.Alias(field))
            : null;

    public IExpression? TryMakeAvailable(IField field)
    {
        // With no inputs, every field is accepted, and Build can fill it only through the null
        // SELECT.
        if (_inputs.Count == 0)
        {
            _fields.Add(field);
            return TryLookup(field);
        }

        if (!_fields.Contains(field))
        {
            var fieldRefs =
                _inputs
                    .Select(input => input.TryGetFieldRef(field))
                    .OfType<IExpression>()
                    .ToList();

            if (fieldRefs.Count == 0)
                return null;

            // A field must resolve in all inputs or in none; with three inputs and the field found
            // in two, this throws.
            if (fieldRefs.Count < _inputs.Count)
            {
                throw new ArgumentException($"The field '{field.Id}' is not found in all the inputs.");
            }

            _fields.Add(field);
        }

        return TryLookup(field);
    }
}
