using System.Collections.Generic;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Construction;

namespace UiPath.ProcessMining.Core.Filters;

/// <summary>
/// A base class to represent either a <see cref="NodeVariantFilter"/>, or an <see cref="EdgeVariantFilter"/>.
/// </summary>
public abstract class VariantFilter : ProcessFilter
{
    /// <summary>
    /// Start and End are not set here; callers such as the DTOs assign them through initializers
    /// after construction.
    /// </summary>
    protected VariantFilter(IProcessDefinition processDefinition, bool invert) : base(processDefinition, invert)
    {
    }

    public int Start { get; set; }
    public int End { get; set; }

    /// <summary>
    /// Every case has a variation, so a variant filter never lets through rows lacking one, whether
    /// inverted or not.
    /// </summary>
    public override bool IncludesNull => false;

    /// <summary>
    /// Returns all <see cref="IField"/>'s that are used in the filter.
    /// </summary>
    public override IEnumerable<IField> GetFields()
    {
        // The event log field is preferred; the cases table field is used only when the event log
        // does not define one.
        yield return Process.EventLog.CaseId ?? Process.Cases.CaseId;
        yield return Process.EventLog.VariationId ?? Process.Cases.VariationId;
        // GroupBy builds a new list on every access in the shown subclasses, so callers should not
        // expect changes to it to stick.
        foreach (var dimension in GroupBy)
        {
            yield return dimension;
        }
    }

    /// <summary>
    /// Represents which dimension's value to group by when counting the variation.
    /// </summary>
    public abstract ICollection<IField> GroupBy { get; }

    /// <summary>
    /// Returns which Field is used to describe if the variant is present in the model or not.
    /// Protected because it is not aware of the changes applied by Disabled/ModelOnly filters.
    /// </summary>
    protected abstract ColumnField? ModelOnly { get; }

    /// <summary>
    /// An IExpression that filters the data in accordance with the <see cref="ModelOnly"/> property.
    /// </summary>
    /// <param name="lookup">A function to resolve a <see cref="IField"/> into an <see cref="IExpression"/>.</param>
    /// <param name="modelOnly">Which <see cref="ColumnField"/> describes if the data is present in the model.</param>
    /// <param name="isConformanceRequest">If <see langword="true"/>, require the <paramref name="modelOnly"/> field to be <see langword="true"/>.</param>
    /// <returns>An <see cref="IExpression"/> that filters data by the modelOnly property.</returns>
    private static IBooleanExpression ModelOnlyFilter(ResolveFieldFqnFunc lookup, ColumnField? modelOnly,
        bool isConformanceRequest)
    {
        // A missing or nonexistent model-only column yields an always-true condition, so the
        // filter still applies without conformance data. Otherwise rows match when the column
        // equals isConformanceRequest, so a false request keeps only rows outside the model.
        return modelOnly is null || !modelOnly.Exists
            ? new ConstantTrue()
            : new BooleanOperatorEqual(
                lookup(modelOnly),
                new ParameterValue(isConformanceRequest, new DataTypeBoolean()));
    }

    /// <summary>
    /// Keeps the rows of the variants ranked after <see cref="Start"/> up to <see cref="End"/>, the
    /// variants ranked by their number of cases, most frequent first (ties by variant id), and
    /// that match the request's conformance through <see cref="ModelOnly"/>.
    /// </summary>
    protected override IBooleanExpression ToAstWithoutInvert(FieldSourceContext context, ResolveFieldFqnFunc lookup)
    {
        var caseId = Process.EventLog.CaseId ?? Process.Cases.CaseId;
        var variationId = Process.EventLog.VariationId ?? Process.Cases.VariationId;
        var source = new ColumnFieldSourceSubQuery(variationId.Table, AllowedTables.OnlyGivenTable, context.TableGraph, context.MaterializedJoins);
        var variation = source.MakeAvailable(variationId);

        var frequency = new EphemeralField("VariantFrequency", DataKind.Numeric);
        var counts = new SubQuery("VariantCases", source, new SelectClause(groupBy: new GroupBy([variation])));
        counts.MakeAvailable(frequency, new CountDistinct(source.MakeAvailable(caseId)));

        var rank = new EphemeralField("VariantRank", DataKind.Numeric);
        var ranked = new SubQuery("VariantRanks", counts, new SelectClause());
        ranked.MakeAvailable(rank, new Over(new RowNumber(), null, new OrderBy([
            new SortColumn(counts.MakeAvailable(frequency), SortOrder.Descending),
            new SortColumn(counts.MakeAvailable(variationId), SortOrder.Ascending)])));

        var inRange = new SubQuery("VariantRange", ranked, new SelectClause(where: new Where(new AndNode([
            new BooleanOperatorGreater(ranked.MakeAvailable(rank), new ConstantInteger(Start)),
            new BooleanOperatorLessEqual(ranked.MakeAvailable(rank), new ConstantInteger(End))]))));
        var selectedVariation = inRange.MakeAvailable(variationId);

        return new AndNode([
            new InOperator(lookup(variationId), new InlineSubQuery(new SelectClause(
                columns: [new ColumnExpression(selectedVariation)],
                from: new From(inRange.Build())))),
            ModelOnlyFilter(lookup, ModelOnly, context.IsConformance)]);
    }
}

/// <summary>
/// Represents the variety of cases that have the same sequences of nodes.
/// </summary>
/// <remarks>
/// <para>
/// When applied, it will filter for only cases where the path, is the same set of nodes as were included when
/// the filter was enabled. Note that the ordering of the nodes or the specific recurrency of each node is not taken into account.
/// </para>
/// <para>
/// Most visible use of this filter, are in the <c>VariantCountExplorer</c>.
/// </para><code>
/// Examples: Given the cases a and b, with the node configurations:
/// a: X, X, Y.
/// b: X, Y.
/// Then these cases have the same node variation.
/// 
/// Given the cases c and d with the node configuration:
/// c: X, Y, A.
/// d: Y, A, X.
/// Then these cases have the same node variation.
/// 
/// Given the cases e, f, g, with the node configurations:
/// e: X, E.
/// f: X, F.
/// g: X, E, F.
/// Then they all have different node variation.
/// </code>
/// </remarks>
/// <see cref="VariantFilter"/>
/// <see cref="EdgeVariantFilter"/>
public class NodeVariantFilter : VariantFilter
{
    /// <inheritdoc/>
    public NodeVariantFilter(IProcessDefinition processDefinition, bool invert)
        : base(processDefinition, invert) { }

    /// <inheritdoc/>
    public override ICollection<IField> GroupBy => new List<IField> { Process.EventLog.NodeId };

    /// <inheritdoc/>
    public override Table Table => Process.EventLog.EventLogTable;

    /// <inheritdoc/>
    protected override ColumnField ModelOnly => Process.EventLog.ModelOnly;
}

/// <summary>
/// Represents the variety of cases that have the same sequences of edges.
/// </summary>
/// <remarks>
/// <para>
/// When applied, it will filter for only cases where the path, is the same set of edges as were included when
/// the filter was enabled. Note that the ordering of the edges or the specific recurrency of each edge is not taken into account.
/// </para>
/// <para>
/// Most visible use of this filter, are in the <c>VariantCountExplorer</c>.
/// </para><code>
/// Examples: Given the cases a and b, with the edge configurations:
/// a: X -> X, X -> Y.
/// b: X -> Y.
/// Then these cases have the same edge variation.
/// 
/// Given the cases c and d with the edge configuration:
/// c: X -> Y, Y -> A.
/// d: A -> B, Y -> X.
/// Then these cases have the same edge variation.
/// 
/// Given the cases e, f, g, with the node configurations:
/// e: X -> E.
/// f: X -> F.
/// g: X -> E, X -> F.
/// Then they all have different node variation.
/// </code>
/// </remarks>
/// <see cref="VariantFilter"/>
/// <see cref="NodeVariantFilter"/>
public class EdgeVariantFilter : VariantFilter
{
    /// <inheritdoc/>
    public EdgeVariantFilter(IProcessDefinition processDefinition, bool invert)
        : base(processDefinition, invert) { }

    /// <inheritdoc/>
    public override ICollection<IField> GroupBy => new List<IField>()
    {
        Process.Transitions.FromNodeId,
        Process.Transitions.ToNodeId,
    };

    /// <inheritdoc/>
    public override Table Table => Process.Transitions.TransitionsTable;

    /// <inheritdoc/>
    protected override ColumnField ModelOnly => Process.Transitions.ModelOnly;
}
