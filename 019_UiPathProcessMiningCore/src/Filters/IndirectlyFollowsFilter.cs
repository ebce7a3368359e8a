/*
 * Builds the query condition that keeps cases in which one activity node is followed, at any later
 * point, by another. Each edge in Values becomes a positive condition and each in InvertedValues a
 * negated one, and ToAstWithoutInvert ANDs them all. The ingestion version and the miner decide
 * how each edge is checked. The aligned path checks precomputed indirectly-follows relations per
 * variation, and the unaligned path scans the event log per case. Both paths end as an IN test
 * against a subquery.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.Optimizations;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Construction;

namespace UiPath.ProcessMining.Core.Filters;

public class IndirectlyFollowsFilter : NullableEdgeFilter
{
    /// <summary>
    /// Every edge must name both endpoints, so an edge in either list with a null From or To is
    /// rejected with a bad request.
    /// </summary>
    public IndirectlyFollowsFilter(List<NullableEdge> values, List<NullableEdge> invertedValues, IProcessDefinition process, bool invert) : base(process, values, invertedValues, invert)
    {
        if ((values.Union(invertedValues)).Any(edge => edge.From == null || edge.To == null))
            throw new BadRequestException(ErrorMessageKeys.IndirectlyFollowsNullFromToUnsupported);
    }

    public override Table Table => Process.CaseIdentifier.Table;
    
    /// <summary>
    /// Prefers the case sequence index and falls back to the event order. The unaligned Min/Max
    /// comparison depends on this column, so the property throws if neither exists.
    /// </summary>
    IField OrderColumn => Process.EventLog.CaseSequenceIndex ?? Process.EventLog.Order ?? throw new NotSupportedException("No order defined. This shouldn't happen.");

    public override IEnumerable<IField> GetFields() => [Process.CaseIdentifier, Process.EventLog.Activity, OrderColumn];

    protected override IBooleanExpression ToAstWithoutInvert(FieldSourceContext context, ResolveFieldFqnFunc lookup)
    {
        // The aligned path is used from ingestion version V6x8 on, or from V5x2 on when the miner
        // is not the directly-follows miner. Otherwise the event log is scanned.
        bool supportsAlignment = context.IngestionVersion.IncludesVersion(IngestionVersions.V6x8) || (Process.Miner != MinerType.DirectlyFollows && context.IngestionVersion.IncludesVersion(IngestionVersions.V5x2));

        List<IBooleanExpression> conditions = [];

        if (supportsAlignment)
        {
            conditions.AddRange(Values.Select(edge => FilterForAlignedProcess(lookup, Process, edge, context)));
            conditions.AddRange(InvertedValues.Select(edge => new Not(FilterForAlignedProcess(lookup, Process, edge, context))));
        }
        else
        {
            conditions.AddRange(Values.Select(edge => FilterForUnalignedProcess(context.TableGraph, context.MaterializedJoins, edge, lookup)));
            conditions.AddRange(InvertedValues.Select(edge => new Not(FilterForUnalignedProcess(context.TableGraph, context.MaterializedJoins, edge, lookup))));
        }
        
        // Every edge condition must hold. For example, Values [A→B] with InvertedValues [C→D]
        // keeps cases where A is followed by B and C is not followed by D.
        return new AndNode(conditions);
    }

    IBooleanExpression FilterForUnalignedProcess(
        TableGraph tableGraph, 
        IEnumerable<OptimizationMaterializedJoin> materializedJoins, 
        NullableEdge edge,
        ResolveFieldFqnFunc lookup
    )
    {
        var eventTable = Process.EventLog.EventLogTable;
        
        // The subquery reads only the event table, and node id and order are resolved through this
        // source.
        ColumnFieldSourceSubQuery sourceContext = new(eventTable, AllowedTables.OnlyGivenTable, tableGraph, materializedJoins);

        IExpression nodeId = sourceContext.MakeAvailable(Process.EventLog.NodeId);
        IExpression orderColumn = sourceContext.MakeAvailable(OrderColumn);

        // Keeps only From and To events, groups them by case, and keeps a case when its earliest
        // From order is below its latest To order. For example, From at 3 and 7 with To at 5 gives
        // 3 < 5, so the case matches. From at 6 with To at 2 gives 6 < 2, so it does not.
        SubQuery subQuery = new SubQuery(
            "IndirectlyFollows",
            sourceContext,
            new SelectClause(
                null,
                null,
                null,
                new Where(new OrNode(new List<IBooleanExpression> {
                    NullableEqual(nodeId, edge.From),
                    NullableEqual(nodeId, edge.To)
                })),
                new GroupBy(
                    [sourceContext.MakeAvailable(eventTable.GetCaseReferenceField(Process))],
                    new BooleanOperatorLess(
                        new Min(
                            new IfNode(
                                NullableEqual(nodeId, edge.From),
                                orderColumn,
                                new ConstantNull()
                            )
                        ),
                        new Max(
                            new IfNode(
                                NullableEqual(nodeId, edge.To),
                                orderColumn,
                                new ConstantNull()
                            )
                        )
                    )
                ),
                null,
                null,
                null
            )
        );
        
        IExpression caseReferenceColumn = subQuery.MakeAvailable(eventTable.GetCaseReferenceField(Process));

        // The filtered table's case identifier must be among the case references the grouped
        // subquery returns.
        return new InOperator(
            lookup(Process.CaseIdentifier),
            new InlineSubQuery(
                new SelectClause(null, [new ColumnExpression(caseReferenceColumn, null)], new From(subQuery.Build()), null, null, null, null, null)
            )
        );
    }
    
    /// <summary>
    /// Matches whole variations, not single cases. A case is kept when its variation has a From row
    /// and a To row in the relations table where the From row's LeftIndex and RightIndex are both
    /// smaller than the To row's. For example, From (2, 4) and To (3, 6) match, but From (2, 7) and
    /// To (3, 6) do not because 7 &lt; 6 fails.
    /// </summary>
    IBooleanExpression FilterForAlignedProcess(ResolveFieldFqnFunc lookup, IProcessDefinition process, NullableEdge edge, FieldSourceContext context)
    {
        var fromEventsAlias = new CteAlias(QueryConstants.ReservedName("IndirectlyFollows:FromEvents"));
        var toEventsAlias = new CteAlias(QueryConstants.ReservedName("IndirectlyFollows:ToEvents"));
        var variationIdField = Process.Cases.VariationId ?? throw new InvalidOperationException("In processes with successfull ingestion this cannot be null");
        // The relations table name comes from the context's factory for this process id and is
        // spliced into the column references below.
        var indirectlyFollowsTableName = context.ProcessTablesFactory(process.Id).IndirectlyFollowsRelations;
        // Builds one CTE per endpoint that selects VariationId, LeftIndex and RightIndex for rows
        // whose NodeId equals the given node.
        Func<CteAlias, string, InlineCommonTableExpression> cteFactory = (alias, nodeId) => new (
            alias,
            new SelectClause(
                null,
                [
                    new ColumnExpression(new ColumnReference(indirectlyFollowsTableName + ".VariationId"), new ("VariationId")),
                    new ColumnExpression(new ColumnReference(indirectlyFollowsTableName + ".LeftIndex"), new ("LeftIndex")),
                    new ColumnExpression(new ColumnReference(indirectlyFollowsTableName + ".RightIndex"), new ("RightIndex"))
                ],
                new From(new TableName(indirectlyFollowsTableName)),
                new Where(NullableEqual(new ColumnReference(indirectlyFollowsTableName + ".NodeId"), nodeId)),
                null,
                null,
                null,
                null
            )
        );

        var fromCte = cteFactory(fromEventsAlias, edge.From);
        var toCte = cteFactory(toEventsAlias, edge.To);
        
        // The inner join on VariationId pairs each From row with each To row of the same
        // variation, so variations lacking either node drop out.
        var fromToJoin = new TableSourceJoin(
            fromCte,
            toCte,
            JoinType.Inner,
            new BooleanOperatorEqual(
                new CteColumnReference(fromEventsAlias, "VariationId"),
                new CteColumnReference(toEventsAlias, "VariationId")
            )
        );
        
        return new InOperator(
            lookup(variationIdField),
            new InlineSubQuery(
                new SelectClause(
                    null, 
                    [new ColumnExpression(new CteColumnReference(fromEventsAlias, "VariationId"), null)],
                    new From(fromToJoin),
                    new Where(
                        new AndNode([
                            new BooleanOperatorLess(
                                new CteColumnReference(fromEventsAlias, "LeftIndex"),
                                new CteColumnReference(toEventsAlias, 
                                    "LeftIndex")),
                            new BooleanOperatorLess(
                                new CteColumnReference(fromEventsAlias, "RightIndex"),
                                new CteColumnReference(toEventsAlias, 
                                    "RightIndex"))
                        ])
                    ),
                    null,
                    null, 
                    null,
                    null
                )
            )
        );
    }
}
