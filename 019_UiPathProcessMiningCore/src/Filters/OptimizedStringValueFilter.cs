/*
 * String value filter that matches an integer replacement column against IDs looked up in a
 * mapping table, instead of comparing text. The constructor keeps the replacement field and the
 * mapping table name, and ToAstWithoutInvert uses them to build the condition. The listed values
 * and the invert flag stay with StringValueFilter.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Construction;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

namespace UiPath.ProcessMining.Core.Filters;

public class OptimizedStringValueFilter : StringValueFilter
{
    public OptimizedStringValueFilter(IField dimension, IField replacementDimension, string mappingTableName, IReadOnlyCollection<string> values, bool invert) : base(dimension, values, invert)
    {
        ReplacementDimension = replacementDimension;
        MappingTableName = mappingTableName;
    }

    public IField ReplacementDimension { get; }

    public string MappingTableName { get; }

    /// <summary>
    /// Builds an OR of up to two branches. A null in Values matches rows whose replacement is null,
    /// and non-null values match replacement IDs returned by a subquery on the mapping table. For
    /// example, {null, "a"} gives both branches, {"a"} gives only the subquery, and an empty list
    /// gives an OrNode with no conditions.
    /// </summary>
    protected override IBooleanExpression ToAstWithoutInvert(FieldSourceContext context, ResolveFieldFqnFunc lookup)
    {
        List<IBooleanExpression> conditions = new();
        if (Values.Any(i => i is null))
        {
            conditions.Add(new IsNullOperator(lookup(ReplacementDimension)));
        }

        if (Values.Any(i => i is not null))
        {
            conditions.Add(new AndNode(
            [
                // Then we do a IN on UIDs, that we need to search for
                // We have to belong to nonNull set, and have one of the specific UIDs provided
                new Not(new IsNullOperator(lookup(ReplacementDimension))),
                new InOperator(lookup(ReplacementDimension), new InlineSubQuery(new SelectClause(null,
                        [
                            new ColumnExpression(new ColumnReference(MappingTableName + "." + StringToIntOptimizationMaterializationStepService.MappedColumnName)),
                        ],
                        from: new From(new TableName(MappingTableName)),
                        where: new Where(new InOperator(new ColumnReference(MappingTableName + "." + StringToIntOptimizationMaterializationStepService.OriginalColumnName), new ExpressionList(
                            Values.Where(v => v is not null).Select(v => new ParameterValue(v, Type)).ToList()
                    )))
                )))
            ]));
        }

        return new OrNode(conditions);
    }
}
