/*
 * Builds the query condition that crops the event log to events lying between an occurrence of the
 * edge's from-activity and one of its to-activity within the same variation. ToAstWithoutInvert
 * resolves the variation id and the two event index fields through the lookup. It then ANDs two
 * EXISTS subqueries over indirectly-follows CTEs produced by IndirectlyFollowsCte for Edge.From
 * and Edge.To. The index source is a virtual property, so a subclass can point the same condition
 * at another event table with its own indexes.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Construction;

namespace UiPath.ProcessMining.Core.Filters;

public class ProcessCroppingEventsFilter(Edge edge, IProcessDefinition process, bool invert)
    : ProcessCroppingFilter(edge, process, invert)
{
    public override Table Table => Process.EventLog.EventLogTable;

    /// <summary>
    /// Supplies the LeftIndex and RightIndex fields that are compared against the CTE rows, and
    /// ProcessCroppingModelOnlyEventsFilter overrides it. A null value makes ToAstWithoutInvert
    /// throw InvalidOperationException.
    /// </summary>
    protected virtual IDefinitionWithIndexes DefinitionWithIndexes => Process.EventLog;

    /// <summary>
    /// Returns the condition before any inversion is applied.
    /// </summary>
    protected override IBooleanExpression ToAstWithoutInvert(FieldSourceContext context, ResolveFieldFqnFunc lookup)
    {
        // Two distinct reserved aliases keep the from-side and to-side CTEs apart, since both
        // subqueries reference the same column names.
        var leftAlias = new CteAlias(QueryConstants.ReservedName("IndirectlyFollows:FromEvents"));
        var rightAlias = new CteAlias(QueryConstants.ReservedName("IndirectlyFollows:ToEvents"));

        // In processes with successfull ingestion None of these are null by definition.
        var variationIdField = Process.EventLog.VariationId ?? Process.Cases.VariationId;
        IExpression variationId = lookup(variationIdField
                                         ?? throw new InvalidOperationException(
                                             "In processes with successfull ingestion this cannot be null"));
        IExpression leftEventIndex = lookup(DefinitionWithIndexes?.LeftIndex
                                            ?? throw new InvalidOperationException(
                                                "In processes with successfull ingestion this cannot be null"));
        IExpression rightEventIndex = lookup(DefinitionWithIndexes?.RightIndex
                                             ?? throw new InvalidOperationException(
                                                 "In processes with successfull ingestion this cannot be null"));

        // Example: an event with indexes 3 and 3 is kept when some from-side row of its variation
        // has LeftIndex 1 and RightIndex 2 (1<=3, 2<=3) and some to-side row has 5 and 6 (3<=5,
        // 3<=6). With no such to-side row the second EXISTS is false.
        return new AndNode([
            // leftAlias here denotes "events that match the left_object_activity"
            new Exists(new SelectClause(
                null,
                [new ColumnExpression(new ConstantInteger(1), new ColumnAlias("exists"))],
                new From(IndirectlyFollowsCte(leftAlias, Edge.From, Process, context)),
                new Where(new AndNode([
                    new BooleanOperatorEqual(variationId, new CteColumnReference(leftAlias,
                        "VariationId")),
                    new BooleanOperatorLessEqual(
                        new CteColumnReference(leftAlias, "LeftIndex"),
                        leftEventIndex),
                    new BooleanOperatorLessEqual(
                        new CteColumnReference(leftAlias, "RightIndex"),
                        rightEventIndex)
                ])),
                null, null, null, null)),
            // rightAlias here denotes "events that match the right_object_activity"
            new Exists(new SelectClause(
                null,
                [new ColumnExpression(new ConstantInteger(1), new ColumnAlias("exists"))],
                new From(IndirectlyFollowsCte(rightAlias, Edge.To, Process, context)),
                new Where(new AndNode([
                    new BooleanOperatorEqual(variationId, new CteColumnReference(rightAlias,
                        "VariationId")),
                    new BooleanOperatorLessEqual(
                        leftEventIndex,
                        new CteColumnReference(rightAlias, "LeftIndex")),
                    new BooleanOperatorLessEqual(
                        rightEventIndex,
                        new CteColumnReference(rightAlias, "RightIndex"))
                ])),
                null, null, null, null))
        ]);
    }
}
