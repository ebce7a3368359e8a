/*
 * Builds a new table source and column set from an input source, a case id expression and the
 * current columns; ColumnAlias names the built column.
 */
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Services.Query.Construction.CalculatedFieldSourceBuilders;

public interface ICalculatedFieldSourceBuilder
{
    public string ColumnAlias { get; }

    public (ITableSource, ICollection<ColumnExpression>) Build(ITableSource input, IExpression caseIdExpression, ICollection<ColumnExpression> columns, FieldSourceContext context);
}
