using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Services.Query.Construction;

/// <summary>
/// Joins steps row by row on their key fields (the join fields and the group-by fields) with full
/// outer joins, so a key present in any input gives one row; NULL keys match each other. A key
/// field is the first non-null of its inputs' values; any other field comes from the first input
/// that supplies it.
/// </summary>
public class JoinSubQuery : ISubQuery, IFieldLookup
{
    private readonly IReadOnlyList<ISubQuery> _inputs;
    private readonly IReadOnlyList<IField> _keys;
    private readonly CustomExpressionFieldBuilder _fields;

    public JoinSubQuery(string name, IEnumerable<ISubQuery> inputs, IEnumerable<IField> joinFields, IEnumerable<IField> groupBy)
    {
        _inputs = inputs.ToList();
        _keys = joinFields.Concat(groupBy).Distinct().ToList();
        Alias = new CteAlias(QueryConstants.ReservedName($"JoinSubQuery:{name}"));
        _fields = new(Alias);
        foreach (var key in _keys)
            foreach (var input in _inputs)
                input.MakeAvailable(key);
    }

    public CteAlias Alias { get; }

    public ITableSource Build()
    {
        ITableSource source = _inputs[0].Build();
        for (var i = 1; i < _inputs.Count; i++)
        {
            var previous = _inputs.Take(i).ToList();
            var input = _inputs[i];
            var condition = _keys.Select(key =>
            {
                var left = KeyOf(previous, key);
                var right = input.MakeAvailable(key);
                return (IBooleanExpression)new OrNode([
                    new BooleanOperatorEqual(left, right),
                    new AndNode([new IsNullOperator(left), new IsNullOperator(right)])
                ]);
            }).ToList();
            source = new TableSourceJoin(source, input.Build(), JoinType.FullOuter,
                condition.Count > 0 ? new AndNode(condition) : new ConstantTrue());
        }

        return new InlineCommonTableExpression(Alias, new SelectClause(columns: [.. _fields.Columns], from: new From(source)));
    }

    public IExpression? TryLookup(IField field) => _fields.TryLookup(field);

    public IExpression? TryMakeAvailable(IField field)
    {
        if (_fields.TryLookup(field) is { } existing)
            return existing;
        var expression = _keys.Contains(field)
            ? KeyOf(_inputs, field)
            : _inputs.Select(input => input.TryMakeAvailable(field)).FirstOrDefault(e => e is not null);
        return expression is null ? null : _fields.MakeAvailable(field, expression);
    }

    private static IExpression KeyOf(IReadOnlyList<ISubQuery> inputs, IField key) =>
        inputs.Count == 1 ? inputs[0].MakeAvailable(key) : new Coalesce([.. inputs.Select(input => input.MakeAvailable(key))]);
}
