/*
 * Builds the query condition that crops the transitions table to transitions whose from-side and
 * to-side indexes both fall between an occurrence of the edge's from-activity and one of its
 * to-activity within the same variation. ToAstWithoutInvert resolves the variation id and four
 * endpoint index fields. It then ANDs two EXISTS subqueries over indirectly-follows CTEs for
 * Edge.From and Edge.To. Table and the index source are both virtual, so
 * ProcessCroppingModelOnlyTransitionsFilter can retarget them together.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Construction;

namespace UiPath.ProcessMining.Core.Filters;

public class ProcessCroppingTransitionsFilter(Edge edge, IProcessDefinition process, bool invert)
    : ProcessCroppingFilter(edge, process, invert)
{

    /// <summary>
    /// Throws NotSupportedException when the process has no transitions table, rather than letting
    /// the filter target a missing table.
    /// </summary>
    public override Table Table => Process.Transitions?.TransitionsTable
                                   ?? throw new NotSupportedException("No Transitions table. This shouldn't happen.");

    /// <summary>
    /// The null-forgiving operator only silences the compiler, and a null value is caught by the ?.
    /// and ?? throw checks in ToAstWithoutInvert.
    /// </summary>
    protected virtual IDefinitionWithTransitionIndexes DefinitionWithTransitionIndexes => Process.Transitions!;

    /// <summary>
    /// Returns the condition before any inversion, and a missing variation id or index field throws
    /// InvalidOperationException.
    /// </summary>
    protected override IBooleanExpression ToAstWithoutInvert(FieldSourceContext context, ResolveFieldFqnFunc lookup)
    {
        // Separate aliases let both EXISTS subqueries use identical column names without clashing.
        var leftAlias = new CteAlias(QueryConstants.ReservedName("IndirectlyFollows:FromEvents"));
        var rightAlias = new CteAlias(QueryConstants.ReservedName("IndirectlyFollows:ToEvents"));

        // In processes with successfull ingestion None of these are null by definition.
        var variationIdField = Process.EventLog.VariationId ?? Process.Cases.VariationId;
        IExpression variationId = lookup(variationIdField
                                         ?? throw new InvalidOperationException(
                                             "In processes with successfull ingestion this cannot be null"));
        // Each transition carries indexes for both its from and to endpoints. All four are checked
        // so that neither endpoint falls outside the cropped range.
        IExpression fromLeftIndex = lookup(DefinitionWithTransitionIndexes?.FromLeftIndex
                                           ?? throw new InvalidOperationException(
                                               "In processes with successfull ingestion this cannot be null"));
        IExpression fromRightIndex = lookup(DefinitionWithTransitionIndexes?.FromRightIndex
                                            ?? throw new InvalidOperationException(
                                                "In processes with successfull ingestion this cannot be null"));
        IExpression toLeftIndex = lookup(DefinitionWithTransitionIndexes?.ToLeftIndex
                                         ?? throw new InvalidOperationException(
                                             "In processes with successfull ingestion this cannot be null"));
        IExpression toRightIndex = lookup(DefinitionWithTransitionIndexes?.ToRightIndex
                                          ?? throw new InvalidOperationException(
                                              "In processes with successfull ingestion this cannot be null"));

        // Example: a transition with from indexes 2 and 2 and to indexes 4 and 4 is kept if a
        // from-side row has indexes 1 and 1 (1 is at most 2 and 4) and a to-side row has 5 and 5
        // (2 and 4 are at most 5). A to-side row with indexes 3 and 3 fails because 4 <= 3 is
        // false.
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
                        fromLeftIndex),
                    new BooleanOperatorLessEqual(
                        new CteColumnReference(leftAlias, "RightIndex"),
                        fromRightIndex),
                    new BooleanOperatorLessEqual(
                        new CteColumnReference(leftAlias, "LeftIndex"),
                        toLeftIndex),
                    new BooleanOperatorLessEqual(
                        new CteColumnReference(leftAlias, "RightIndex"),
                        toRightIndex),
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
                        fromLeftIndex,
                        new CteColumnReference(rightAlias, "LeftIndex")),
                    new BooleanOperatorLessEqual(
                        fromRightIndex,
                        new CteColumnReference(rightAlias, "RightIndex")),
                    new BooleanOperatorLessEqual(
                        toLeftIndex,
                        new CteColumnReference(rightAlias, "LeftIndex")),
                    new BooleanOperatorLessEqual(
                        toRightIndex,
                        new CteColumnReference(rightAlias, "RightIndex")),
                ])),
                null, null, null, null)),
        ]);
    }
}
