using Newtonsoft.Json;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.Query.Construction;
using IBooleanExpression = UiPath.ProcessMining.Core.Services.Query.Ast.IBooleanExpression;

namespace UiPath.ProcessMining.Core.Filters;

/// <summary>
/// Base for all filters; subclasses build the uninverted expression and this class applies
/// inversion.
/// </summary>
public abstract class Filter
{
    protected Filter(bool invert) => Invert = invert;

    /// <summary>
    /// Indicates the table name for the filter
    /// </summary>
    public abstract Table Table { get; }

    /// <summary>
    /// Indicates the original table name for the filter, this is needed by movement filters where
    /// table can be set to linked flattened filter's table, and original table is return from this method.
    /// </summary>
    public virtual Table OriginalTable => Table;

    /// <summary>
    /// Indicates if the filter is inverted
    /// </summary>
    public bool Invert { get; }

    /// <summary>
    /// Indicates if the value itself (cases to include) may include null values
    /// </summary>
    public abstract bool IncludesNull { get; }

    public abstract IEnumerable<IField> GetFields();

    /// <summary>
    /// Inversion wraps the whole expression in a single NOT; subclasses must not apply Invert
    /// themselves or it would cancel out.
    /// </summary>
    public IBooleanExpression ToAst(FieldSourceContext context, ResolveFieldFqnFunc lookup)
    {
        var expression = ToAstWithoutInvert(context, lookup);

        return Invert ? new Services.Query.Ast.Not(expression) : expression;
    }

    /// <summary>
    /// Must return the expression for the selected cases as if Invert were false.
    /// </summary>
    protected abstract IBooleanExpression ToAstWithoutInvert(FieldSourceContext context, ResolveFieldFqnFunc lookup);
}
