using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Services.Query.Construction;

/// <summary>
/// A step that selects from its input with the given clause: fields of the input pass through as
/// columns, and fields made available with an expression are added as computed columns.
/// </summary>
public class SubQuery : ISubQuery, IFieldLookup
{
    /// <summary>Stands in the clause's FROM for the input, which Build puts in its place.</summary>
    public static readonly ITableSource TableSourcePlaceholder = new TableAlias(QueryConstants.ReservedName(nameof(TableSourcePlaceholder)));

    private readonly ISubQuery _input;
    private readonly SelectClause _query;
    private readonly CustomExpressionFieldBuilder _fields;

    public SubQuery(string alias, ISubQuery input, SelectClause query)
    {
        _input = input;
        _query = query;
        Alias = new CteAlias(QueryConstants.ReservedName(alias));
        _fields = new(Alias);
    }

    public CteAlias Alias { get; }

    public ITableSource Build()
    {
        var input = _input.Build();
        var from = _query.From is null
            ? new From(input)
            : (From)_query.From.HandleNode(node => Equals(node, TableSourcePlaceholder) ? input : node);
        return new InlineCommonTableExpression(Alias, _query with { Columns = [.. _query.Columns, .. _fields.Columns], From = from });
    }

    public IExpression MakeAvailable(IField field, IExpression expression) => _fields.MakeAvailable(field, expression);

    public IExpression? TryLookup(IField field) => _fields.TryLookup(field);

    public IExpression? TryMakeAvailable(IField field)
    {
        if (_fields.TryLookup(field) is { } existing)
            return existing;
        // A column the clause itself selects is found by its alias.
        if (_query.Columns.OfType<ColumnExpression>().Any(c => c.Alias?.Value == field.Id.Value))
            return new CteColumnReference(Alias, field.Id.Value);
        var inputExpression = _input.TryMakeAvailable(field);
        return inputExpression is null ? null : _fields.MakeAvailable(field, inputExpression);
    }
}
