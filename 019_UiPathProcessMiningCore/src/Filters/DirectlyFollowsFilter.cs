/*
 * Builds the query condition for a directly-follows filter: a case passes when it has every listed
 * edge between two activities and none of the inverted edges. One of two strategies is chosen. The
 * first matches the case's variation ID against a directly-follows relations table. The second
 * scans the process edge table for rows with matching endpoints and collects their case
 * references. Each edge becomes an IN test, wrapped in Not for inverted values, and all tests are
 * joined by AND. The filter's own Invert is applied afterwards by the inherited ToAst.
 */
using System.Diagnostics;
using Newtonsoft.Json;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.Optimizations;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Construction;
using IBooleanExpression = UiPath.ProcessMining.Core.Services.Query.Ast.IBooleanExpression;

namespace UiPath.ProcessMining.Core.Filters;

public class DirectlyFollowsFilter : NullableEdgeFilter
{
    /// <summary>
    /// Supplies the relations table name for the variation-based strategy only.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    IProcessTables processTables;

    [JsonProperty("Type")]
    readonly object _deprecated;

    public DirectlyFollowsFilter(
        IProcessDefinition process,
        IProcessTables processTables,
        List<NullableEdge> values,
        List<NullableEdge> invertedValues,
        bool invert
    )
        : base(process, values, invertedValues, invert)
    {
        this.processTables = processTables;
    }

    /// <summary>
    /// The condition restricts case identifiers, so the filter belongs to the case identifier's
    /// table.
    /// </summary>
    public override Table Table => Process.CaseIdentifier.Table;

    public override IEnumerable<IField> GetFields() => [Process.CaseIdentifier, Process.EdgeFrom, Process.EdgeTo];

    protected override IBooleanExpression ToAstWithoutInvert(FieldSourceContext context, ResolveFieldFqnFunc lookup)
    {
        // Example: a version set that includes 6.8 uses the variation path even with the
        // DirectlyFollows miner. A set before 6.8 with that miner scans the edge table. Any other
        // miner always uses the variation path.
        var isInJoinedAlignedProcess =
            context.IngestionVersion.IncludesVersion(IngestionVersions.V6x8)
            || Process.Miner != MinerType.DirectlyFollows;
        List<IBooleanExpression> intersectionExpressions = [];
        if (isInJoinedAlignedProcess)
        {
            intersectionExpressions.AddRange(Values.Select(edge => FilterForAlignedProcess(Process.Cases.VariationId, lookup, edge, context.IngestionVersion)));
            intersectionExpressions.AddRange(InvertedValues.Select(edge => new Not(FilterForAlignedProcess(Process.Cases.VariationId, lookup, edge, context.IngestionVersion))));
        }
        else
        {
            intersectionExpressions.AddRange(Values.Select(edge => FilterForUnalignedProcess(context.TableGraph, context.MaterializedJoins, edge, lookup)));
            intersectionExpressions.AddRange(InvertedValues.Select(edge => new Not(FilterForUnalignedProcess(context.TableGraph, context.MaterializedJoins, edge, lookup))));
        }

        return new AndNode(intersectionExpressions);
    }

    IBooleanExpression FilterForAlignedProcess(
        IField variationId,
        ResolveFieldFqnFunc lookup,
        NullableEdge edge,
        IngestionVersionSet ingestionVersion
    )
    {
        // From version 6.0 the relations table name comes from processTables with the PMT prefix;
        // older versions use the fixed name.
        var relationTableName =
            ingestionVersion.IncludesVersion(IngestionVersions.V6x0)
                ? QueryConstants.PmtPrefixed(processTables.DirectlyFollowsRelations)
                : "DIRECTLY_FOLLOWS_RELATIONS";

        // Yields variation ID IN (SELECT VARIATION_ID FROM relations WHERE FROM and TO node IDs
        // match the edge). NullableEqual is used because either edge end may be null.
        return new InOperator(
            lookup(variationId),
            new InlineSubQuery(
                new SelectClause
                (
                    null,
                    [new ColumnExpression(new ColumnReference($"{relationTableName}.VARIATION_ID"))],
                    new(new TableName(relationTableName)),
                    new
                    (
                        new AndNode([
                            NullableEqual(new ColumnReference($"{relationTableName}.FROM_ACTIVITY_NODE_ID"), edge.From),
                            NullableEqual(new ColumnReference($"{relationTableName}.TO_ACTIVITY_NODE_ID"), edge.To),
                        ])
                    ),
                    null,
                    null,
                    null,
                    null))
        );
    }

    IBooleanExpression FilterForUnalignedProcess(
        TableGraph tableGraph,
        IEnumerable<OptimizationMaterializedJoin> materializedJoins,
        NullableEdge edge,
        ResolveFieldFqnFunc lookup
    )
    {
        Table edgeTable = Process.EdgeTable;
        // The subquery may read only the edge table itself; the graph and materialized joins are
        // passed through for field resolution.
        var subQ = new ColumnFieldSourceSubQuery(
            edgeTable,
            AllowedTables.OnlyGivenTable,
            tableGraph,
            materializedJoins);

        // Keeps only edge rows whose from and to activities match this edge.
        var directlyFollowRelationsSubQ = new SubQuery("DirectlyFollows", subQ, new SelectClause(
            null,
            null,
            null,
            new Where(new AndNode(new List<IBooleanExpression>
            {
                NullableEqual(subQ.MakeAvailable(Process.EdgeFrom), edge.From),
                NullableEqual(subQ.MakeAvailable(Process.EdgeTo), edge.To)
            })),
            null,
            null,
            null,
            null));

        // Makes the edge row's case reference selectable from the filtered subquery, so the outer
        // select can project it.
        var caseReference = directlyFollowRelationsSubQ.MakeAvailable(edgeTable.GetCaseReferenceField(Process));

        // Yields case identifier IN (case references of the matching edge rows).
        return new InOperator(
            lookup(Process.CaseIdentifier),
            new InlineSubQuery(new SelectClause(null, [new ColumnExpression(caseReference)], new(directlyFollowRelationsSubQ.Build()))));
    }
}
