/*
 * Base for process filters whose values are node-to-node edges. It holds the positive and inverted
 * edge lists that subclasses turn into conditions.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Construction;

namespace UiPath.ProcessMining.Core.Filters;

public abstract class NullableEdgeFilter: ProcessFilter
{
    protected NullableEdgeFilter(IProcessDefinition process, List<NullableEdge> values, List<NullableEdge> invertedValues, bool invert)
        : base(process, invert)
    {
        Values = values;
        InvertedValues = invertedValues;
    }

    public List<NullableEdge> Values { get; }
    public List<NullableEdge> InvertedValues { get; }
    /// <summary>
    /// Compares a field with the value bound as a text parameter and leaves null handling to
    /// DataQueryBuilderUtils.NullableEqual.
    /// </summary>
    protected static IBooleanExpression NullableEqual(IExpression field, string? value) =>
        DataQueryBuilderUtils.NullableEqual(field, new ParameterValue(value, new DataTypeText()));
    
}
