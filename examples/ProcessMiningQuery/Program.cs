// Calls the Process Mining core (019) as its host does: it reads an app and what its materialization
// recorded from their JSON, builds the app model, builds a metric query with a filter through the
// query construction classes, and prints the SQL compiled for SQL Server and for Snowflake.
using Newtonsoft.Json;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Extensions;
using UiPath.ProcessMining.Core.Filters;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.Aggregates;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.ValueSource;
using UiPath.ProcessMining.Core.Services;
using UiPath.ProcessMining.Core.Services.Query.Ast.Transform;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;

string Read(string name) => File.ReadAllText(Path.Combine(AppContext.BaseDirectory, name));

// The app (two tables, Cases with the calculated field Net = Amount - Discount, and a process on
// Cases) and the columns the materialization recorded, read the way the host reads its stored
// documents.
var appDto = AppModelDto.FromJson(Read("app.json"));
var materialization = JsonConvert.DeserializeObject<MaterializationDetailsDto>(Read("materialization.json"))!;

// FromDto reads only its arguments (the services it is built with serve stored edits and migrations);
// the materialization steps build their app model the same way.
var app = new AppModelProviderService(null!, null!, null!, null!)
    .FromDto(appDto, new AppModelDetails(new(), new(), materialization, appDto.CreateDataModel()), internalPmtFieldsOptional: true);

// Net summed per region, over the cases that have an "Approve" event.
var request = MetricDataRequest.FromDto(new AggregateDataRequestDto
{
    GroupBy = [new FieldId("Region")],
    Filters = new FilterSpecDto([[new StringValueFilterDto { Dimension = new FieldId("Activity"), Values = ["Approve"] }]]),
    Aggregates = [new ExpressionMetricDto
    {
        Id = "net",
        Expression = new SumAggregateDto { Argument = new FieldReferenceDto { Reference = new FieldId("Net") } },
    }],
}, app);
var query = request.Builder.Build(app, 100, null, request);

foreach (var (warehouse, target) in new (string, ISqlTargetTransformerService)[]
         {
             ("SQL Server", new SqlServerTransformerService()),
             ("Snowflake", new SnowflakeTransformerService()),
         })
{
    var command = new DataQueryCompiler(target).Compile(query, CancellationToken.None);
    var parameters = (Dapper.DynamicParameters)command.Parameters!;
    Console.WriteLine($"-- {warehouse}; parameters: " +
                      string.Join(", ", parameters.ParameterNames.Select(p => $"{p} = {parameters.Get<object>(p)}")));
    Console.WriteLine(command.CommandText);
    Console.WriteLine();
}
