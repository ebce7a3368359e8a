using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Model.Queries.Expressions;
using UiPath.ProcessMining.Core.Services.Query.Construction;
using UiPath.ProcessMining.Core.Services.Query.Execution;

namespace UiPath.ProcessMining.Core.Model.Queries;

/// <summary>
/// Arguments for a root cause analysis (RCA) data request.
/// </summary>
/// <param name="App">The application model containing field definitions and relationships.</param>
/// <param name="Builder">The query builder used to construct the database query.</param>
/// <param name="Formatter">The formatter used to convert query results into response format.</param>
/// <param name="Argument">The argument for which distribution should be generated.</param>
public partial record RcaDataRequest(
    AppModel App,
    IDataQueryBuilder Builder,
    IRecordsToResponseFormatter Formatter,
    IField Argument)
    : DataRequestBase(App, Builder, Formatter)
{
    /// <summary>
    /// Both helpers are static, so one instance of each is created per type and shared by every
    /// request rather than built per request.
    /// </summary>
    private static readonly RcaDataRecordsToResponseFormatter RcaDataFormatter = new();
    /// <summary>
    /// This static builder exists before any instance initializer runs, which lets the Metrics
    /// initializer call GetMetricFieldName on it. The field shares its type's name, and C# resolves
    /// that member access the same way whether it binds to the field or the type. Each Metrics key
    /// comes from GetMetricName, for example RcaMetrics.Total becomes "_total", so the keys match
    /// AggregateNames.
    /// </summary>
    private static readonly RcaDataQueryBuilder RcaDataQueryBuilder = new();

    /// <summary>
    /// The set of dimensions for which the distribution should be generated.
    /// </summary>
    public IList<IField> GroupBy { get; private init; } = [];

    /// <summary>
    /// A collection of boolean expressions representing sets, describing the objects selected by the user.
    /// </summary>
    public FilterSpec SelectedSet { get; private init; } = new();

    /// <summary>
    /// Enumerates all aggregate names relevant for this request
    /// </summary>
    public static IEnumerable<string> AggregateNames => Enum.GetValues<RcaMetrics>().Select(GetMetricName);

    /// <inheritdoc />
    public Dictionary<string, Metric> Metrics { get; } = new()
    {
        {
            GetMetricName(RcaMetrics.Total),
            new Metric(new Expressions.ValueSource.FieldReference(Field: new EphemeralField(RcaDataQueryBuilder.GetMetricFieldName(RcaMetrics.Total), DataKind.Numeric)))
        },
        {
            GetMetricName(RcaMetrics.Selected),
            new Metric(new Expressions.ValueSource.FieldReference(Field: new EphemeralField(RcaDataQueryBuilder.GetMetricFieldName(RcaMetrics.Selected), DataKind.Numeric)))
        },
        {
            GetMetricName(RcaMetrics.Percentage),
            new Metric(new Expressions.ValueSource.FieldReference(Field: new EphemeralField(RcaDataQueryBuilder.GetMetricFieldName(RcaMetrics.Percentage), DataKind.Percentage)))
        }
    };

    /// <summary>
    /// Creates an <see cref="RcaDataRequest"/> from a DTO and an <see cref="AppModel"/>.
    /// </summary>
    public static RcaDataRequest FromDto(RcaDataRequestDto req, AppModel appModel) =>
        FromDto
        (
            req,
            appModel,
            filters: FilterSpec.FromDto(req.Filters, appModel),
            selectedSet: FilterSpec.FromDto(req.SelectedSet, appModel)
        );

    /// <inheritdoc />
    protected override IReadOnlyList<IField> GetGroupByFields() => GroupBy.ToList();

    /// <inheritdoc />
    protected override ISet<IField> GetOutputFields() =>
        GroupBy.Append(Argument).ToHashSet();

    /// <inheritdoc />
    protected override IEnumerable<IField> GetAllFields() =>
        base.GetAllFields().Union(SelectedSet.GetFields());

    /// <summary>
    /// Gets the aggregate name as it should appear in the response object.
    /// </summary>
    public static string GetMetricName(RcaMetrics aggregate) =>
        "_" + aggregate.ToString().ToLower(System.Globalization.CultureInfo.InvariantCulture);
}
