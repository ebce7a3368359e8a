/*
 * Filter that keeps the rows of one table whose primary key is not null. It reports that null rows
 * are excluded and that the primary key is its only field.
 */
using System.Collections.Generic;

using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Construction;

namespace UiPath.ProcessMining.Core.Filters;

public class PrimaryKeyFilter : Filter
{
    public PrimaryKeyFilter(Table table, bool invert = false) : base(invert) => Table = table;

    public override Table Table { get; }

    public override bool IncludesNull => false;

    public override IEnumerable<IField> GetFields()
    {
        yield return Table.PrimaryKey;
    }

    protected override IBooleanExpression ToAstWithoutInvert(FieldSourceContext context, ResolveFieldFqnFunc lookup)
    {
        // A table without a primary key can't be filtered this way, so building the condition
        // fails with InvalidOperationException.
        IdField? pk = Table.PrimaryKey ?? throw new InvalidOperationException("Primary key is required for MainTableFilter");
        Not condition = new(new IsNullOperator(lookup(pk)));
        return condition;
    }
}
