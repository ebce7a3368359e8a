/*
 * Turns a details-data DTO into a request whose selected columns serve as both the grouping and
 * the output fields of the base request, then validates it. Validation runs the base checks first.
 * It then rejects fields from deleted tables and column combinations whose joins across the output
 * tables would not scale.
 */
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Services.Query.Construction;
using UiPath.ProcessMining.Core.Services.Query.Execution;

namespace UiPath.ProcessMining.Core.Model.Queries;

/// <summary>
/// Unknown JSON properties in incoming payloads are ignored instead of failing deserialization.
/// </summary>
[JsonObject(MissingMemberHandling = MissingMemberHandling.Ignore)]
public class DetailsDataRequestDto : DataRequestDtoBase
{
    public IDictionary<string, object>? Pagination { get; init; } = null;
    public IList<FieldId> Columns { get; init; } = new List<FieldId>();
    public Dictionary<string, string> ExportColumnNames { get; init; } = new Dictionary<string, string>();
}

/// <summary>
/// Represents the request to retrieve the internal details data of a process.
/// </summary>
[SuppressMessage("Naming", "CA1716:Identifiers should not match keywords", Justification = "record name required by Contract.")]
public partial record DetailsDataRequest(AppModel App, Services.Query.Construction.IDataQueryBuilder Builder, Services.Query.Execution.IRecordsToResponseFormatter Formatter) : DataRequestBase(App, Builder, Formatter)
{
    private static readonly DetailsDataRecordsToResponseFormatter DetailsDataFormatter = new();
    private static readonly DetailsDataQueryBuilder DetailsDataQueryBuilder = new();

    public IReadOnlyList<IField> Columns { get; init; } = new List<IField>();
    public IDictionary<string, object>? PaginationToken { get; init; }

    public static DetailsDataRequest FromDto(DetailsDataRequestDto req, AppModel appModel)
    {
        // Filters are resolved against the app model first, so the overload receives a ready
        // FilterSpec.
        return FromDto(req, appModel, FilterSpec.FromDto(req.Filters, appModel));
    }

    public override void ValidateRequest()
    {
        base.ValidateRequest();

        // Collects the distinct tables behind every queried field, so each table is checked once.
        var queriedTables = GetAllFields()
            .Select(field => field.Table)
            .ToHashSet();

        JoinUtils.VerifyUseNoDeletedTable(queriedTables);

        // An unscalable join is reported to the caller as a bad request instead of being executed.
        App.TableGraph.VerifyNoUnscalableJoin(
            GetOutputTables(CreateMinimalSpanningTree.No),
            new BadRequestException(ErrorMessageKeys.GroupByCausesExplodingJoin));
    }

    protected override IReadOnlyList<IField> GetGroupByFields() => Columns;

    /// <summary>
    /// As a set, a column listed twice is output once, while grouping keeps the list as given.
    /// </summary>
    protected override ISet<IField> GetOutputFields() => Columns.ToHashSet();
}
