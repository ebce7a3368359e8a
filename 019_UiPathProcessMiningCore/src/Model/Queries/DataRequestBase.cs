using System.Collections.Generic;
using System.Linq;
using OneOf;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Extensions;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Services.Query.Construction;
using UiPath.ProcessMining.Core.Services.Query.Execution;

namespace UiPath.ProcessMining.Core.Model.Queries;

/// <summary>
/// A request for data, e.g., specifying the dimensions for a cube.
/// </summary>
public abstract record DataRequestBase : FilteredRequest
{
    /// <summary>
    /// The Process Mining app for which the data is requested.
    /// </summary>
    public AppModel App { get; init; }

    public IDataQueryBuilder Builder { get; init; }

    public IRecordsToResponseFormatter Formatter { get; init; }

    public IList<SortExpression> Sort { get; init; } = new List<SortExpression>();

    /// <summary>
    /// A flag set when the request controller is the process graph controller.
    /// Decides whether to have the "case grain" or not, and how we treat the cases with stacked multiple activities.
    /// </summary>
    public bool IsProcessGraph { get; init; }

    public bool IsConformance { get; init; }

    protected DataRequestBase(AppModel App, IDataQueryBuilder Builder, IRecordsToResponseFormatter Formatter)
    {
        this.App = App;
        this.Builder = Builder;
        this.Formatter = Formatter;
    }


    /// <summary>
    /// Output tables come from the output fields. With Yes, the set grows to the minimal spanning
    /// tree of the table graph, so the query can join them through the tables in between.
    /// </summary>
    public override HashSet<Table> GetOutputTables(CreateMinimalSpanningTree mst = CreateMinimalSpanningTree.Yes)
    {
        var set = GetOutputFields().Select(field => field.Table).ToHashSet();
        if (mst == CreateMinimalSpanningTree.Yes)
        {
            set = App.TableGraph.TablesMinimalSpanningTree(set);
        }
        return set;
    }


    public override void ValidateRequest()
    {
        // Base validation runs first, so its errors are reported before the join check.
        base.ValidateRequest();
        foreach (var process in App.Processes)
        {
            var variationsTable = process.VariationDeviations.Table;
            // Skip checks if the app is a 1.0 app without "variation deviations".
            if (variationsTable is null)
            {
                continue;
            }
            var caseTable = process.Cases.CaseTable;
            // The group-by tables are extended to their spanning tree. A join that only passes
            // through the case or variation table still counts, even if no field of that table is
            // grouped on.
            var groupByMst = App.TableGraph.TablesMinimalSpanningTree(GetGroupByFields().GroupBy(field => field.Table).Select(x => x.Key).ToHashSet());
            // This fails only when both the case table and the variation table are in the tree.
            // Either one alone is allowed.
            if (groupByMst.Intersect(new[] { caseTable, variationsTable }).ToHashSet().SetEquals(new[] { caseTable, variationsTable }))
            {
                // The query "joins" both the case table and the variation deviations
                // This leads to a many:1 relationship between cases and deviations
                // (In case the variation is equal for the n cases within one deviation)
                // Which starts an "explosion" of data.
                throw new BadRequestException(ErrorMessageKeys.GroupByCausesExplodingJoin);
            }
        }
    }


    protected abstract IReadOnlyList<IField> GetGroupByFields();

    protected abstract ISet<IField> GetOutputFields();

    protected override IEnumerable<IField> GetAllFields()
    {
        // Sorts on aggregate names map to null and are dropped, so only field sorts add fields.
        // Union and the set remove duplicates.
        return base.GetAllFields()
            .Union(Sort.Select(sort => sort.FieldOrAggregate.Match(f => f, _ => null)).OfType<IField>().Where(f => f is not null))
            .Union(GetOutputFields())
            .ToHashSet();
    }

    protected static SortExpression SortSpecToSortExpression(SortSpec sortSpec, AppModel appModel)
    {
        // With an app, the sort field is resolved through the app. Without one, the raw field
        // value is kept as an aggregate name.
        OneOf<IField, string> fieldOrAggregate = appModel is not null
            ? OneOf<IField, string>.FromT0(appModel.GetFieldChecked(sortSpec.Field))
            : OneOf<IField, string>.FromT1(sortSpec.Field.Value);

        return new SortExpression(fieldOrAggregate, sortSpec.Direction, sortSpec.MatchPrefix);
    }

    /// <summary>
    /// The out parameters follow the constructor's order, so positional deconstruction matches
    /// construction.
    /// </summary>
    public void Deconstruct(out AppModel App, out IDataQueryBuilder Builder, out IRecordsToResponseFormatter Formatter)
    {
        App = this.App;
        Builder = this.Builder;
        Formatter = this.Formatter;
    }
}
