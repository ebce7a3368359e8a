/*
 * Selects the cases in which a given activity occurs a number of times that falls inside Repeats.
 * A grouped subquery is built over the event-log table alone: it groups rows by the case reference
 * and counts the rows that are real occurrences of the activity, with the range applied to that
 * count through Repeats.ToAst. The result is an IN test of the case identifier against the case
 * references that the subquery returns.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Construction;

namespace UiPath.ProcessMining.Core.Filters;

public class ActivityCountFilter : ProcessFilter
{
    public ActivityCountFilter(
        IProcessDefinition process,
        string activity,
        FilterRange<int, DataTypeNumeric> repeats,
        bool invert)
        : base(process, invert)
    {
        Activity = activity;
        Repeats = repeats;
    }

    public override Table Table => Process.CaseIdentifier.Table;

    protected string Activity { get; }

    protected FilterRange<int, DataTypeNumeric> Repeats { get; }

    public override IEnumerable<IField> GetFields() => [Process.CaseIdentifier, Process.EventLog.Activity];

    protected override IBooleanExpression ToAstWithoutInvert(FieldSourceContext context, ResolveFieldFqnFunc lookup)
    {
        // Important: only consider real activities (others may appear depending on how the process data is printed)
        var eventLogTable = Process.EventLog.EventLogTable;
        var subsetQuery = new ColumnFieldSourceSubQuery(
            eventLogTable,
            AllowedTables.OnlyGivenTable,
            context.TableGraph,
            context.MaterializedJoins);

        // A missing or non-positive start means cases with zero occurrences must pass. Filtering
        // rows first would drop those cases from the grouping, so all rows are kept and only
        // matching rows are counted. For example, with a range of 0 to 2, a case with no rows of
        // the activity counts 0 and stays.
        var undesiredToCount0 = Repeats.Start.GetValueOrDefault() <= 0;
        var nodeId = subsetQuery.MakeAvailable(Process.EventLog.NodeId);
        // Node type and model-only must be 0 only where those columns exist; otherwise the check
        // is a constant true. The node id is compared with Activity, which is passed as a text
        // parameter.
        var isActivity = new AndNode([
            Process.EventLog.NodeType is { Exists: true } nodeType
                ? new BooleanOperatorEqual(subsetQuery.MakeAvailable(nodeType), new ConstantInteger(0))
                : (IBooleanExpression)new ConstantTrue(),
            Process.EventLog.ModelOnly is { Exists: true } modelOnly
                ? new BooleanOperatorEqual(subsetQuery.MakeAvailable(modelOnly), new ConstantInteger(0))
                : (IBooleanExpression)new ConstantTrue(),
            new BooleanOperatorEqual(
                nodeId,
                new ParameterValue(Activity, new DataTypeText())),
        ]);
        // In the zero-inclusive case, non-matching rows yield null, which COUNT skips. Otherwise
        // every row has already passed the WHERE filter, so counting the constant 1 counts the
        // occurrences.
        var count = new Count(undesiredToCount0
            ? new IfNode(isActivity, new ConstantInteger(1), new ConstantNull())
            : (IExpression)new ConstantInteger(1));
        // A WHERE clause is added only when zero counts need not survive. In both cases the group
        // condition is the range test on count.
        var counts = new SubQuery(
            "ActivityCount",
            subsetQuery,
            new SelectClause(
                null,
                null,
                null,
                undesiredToCount0 ? null : new Where(isActivity),
                new GroupBy(
                    new[]
                    {
                        subsetQuery.MakeAvailable(eventLogTable.GetCaseReferenceField(Process)),
                    },
                    Repeats.ToAst(count))));
        // The case reference exposed by the counts subquery is the single column that the outer IN
        // subquery selects.
        var count_ = counts.MakeAvailable(eventLogTable.GetCaseReferenceField(Process));

        return new InOperator(
            lookup(Process.CaseIdentifier),
            new InlineSubQuery(
                new SelectClause(
                    null,
                    new List<ColumnExpression>
                    {
                        new(count_, null),
                    },
                    new From(counts.Build()),
                    null)));
    }
}
