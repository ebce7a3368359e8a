/*
 * ORs together the AST of each child filter, with each child applying its own invert through
 * ToAst. Its fields are the combined fields of all the children.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Construction;

namespace UiPath.ProcessMining.Core.Filters;

public class CombineOrFilter : Filter
{
    public CombineOrFilter(IReadOnlyCollection<Filter> filters, bool invert)
        : base(invert) => Filters = filters;

    /// <summary>
    /// All children must target one table. Single throws when the distinct set holds no tables or
    /// more than one, so an empty list or mixed tables fails here.
    /// </summary>
    public override Table Table => Filters.Select(f => f.Table).ToHashSet().Single();

    public IReadOnlyCollection<Filter> Filters { get; }

    public override bool IncludesNull => false;

    public override IEnumerable<IField> GetFields() => Filters.SelectMany(f => f.GetFields());

    protected override IBooleanExpression ToAstWithoutInvert(
        FieldSourceContext context,
        ResolveFieldFqnFunc lookup)
    {
        return new OrNode(Filters.Select(f => f.ToAst(context, lookup)).ToList());
    }
}
