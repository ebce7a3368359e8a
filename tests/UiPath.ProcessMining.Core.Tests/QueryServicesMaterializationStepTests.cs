/*
 * Provides the recording Warehouse, the shared Context and the Messages factory, which other test
 * classes reuse. It also tests two materialization steps over a one-table app. The Warehouse never
 * touches a database: it compiles each statement or query to SQL Server text in Sql and gives
 * queries the queued answers in order. A test therefore queues one answer for each query the step
 * will make. Results are checked on the recorded SQL, the returned details and the user messages.
 */
using System.Data;
using Dapper;
using Microsoft.Extensions.Hosting.Internal;
using Microsoft.Extensions.Logging.Abstractions;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Common;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services;
using UiPath.ProcessMining.Core.Services.MessageReporting;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Ast.Transform;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;
using UiPath.ProcessMining.Core.Services.Telemetry;
using UiPath.ProcessMining.ErrorReporting.UserMessageContainer;

namespace UiPath.ProcessMining.Core.Tests;

/// <summary>
/// Materialization steps over an app of one cases table, with the warehouse statements as SQL
/// Server text.
/// </summary>
public class QueryServicesMaterializationStepTests
{
    /// <summary>Compiles each statement and query as the executor does; queries get the next answer.</summary>
    internal sealed class Warehouse(params object[] answers) : IQueryExecutor
    {
        /// <summary>
        /// Holds one entry per expected query, consumed front to back; an extra query finds the
        /// queue empty, and Dequeue throws InvalidOperationException.
        /// </summary>
        private readonly Queue<object> _answers = new(answers);
        public List<string> Sql { get; } = [];

        /// <summary>
        /// A new compiler with the SQL Server transformer is built for every statement. The text is
        /// recorded before the answer is taken, so a query's SQL is kept even if answering it
        /// fails.
        /// </summary>
        private void Record(INode node) =>
            Sql.Add(new DataQueryCompiler(new SqlServerTransformerService()).Compile(node, CancellationToken.None).CommandText);

        public Task<IEnumerable<T>> QueryWarehouseAsync<T>(IQuery query, CancellationToken cancellationToken)
        {
            Record(query);
            // The queued object must already be an enumerable of T, e.g. an array of (int, int)
            // tuples for a query read as tuples; otherwise the cast throws.
            return Task.FromResult((IEnumerable<T>)_answers.Dequeue());
        }

        public Task ExecuteWarehouseAdminCommandAsync(IStatement statement, CancellationToken cancellationToken)
        {
            Record(statement);
            return Task.CompletedTask;
        }

        public Task<(IDbConnection Connection, CommandDefinition CommandDef)> GetConnectionAndCommandAsync(IQuery query, CancellationToken cancellationToken) => throw new NotSupportedException();
        public Task<T> TryExecuteWarehouseQueryAsync<T>(Func<Task<T>> func) => func();
    }

    /// <summary>The app the steps read, as the provider would build it from the app's JSON.</summary>
    private sealed class Provider : IAppModelProviderService
    {
        public AppModel FromDto(AppModelDto app, AppModelDetails details, bool internalPmtFieldsOptional = false)
        {
            // Cases holds a text Case_ID and a numeric Amount; AddTable returns the model itself,
            // which is what gets returned.
            var model = new AppModel { SupportsMultiProcess = true };
            var cases = new Table("Cases", "Cases", false);
            cases.AddField(new IdField(new IdFieldDto(new ColumnId("Case_ID"), new FieldId("CaseId")), true, ColumnDataType.Text, false, false, cases));
            cases.AddField(new ColumnField(new ColumnFieldDto(new ColumnId("Amount"), DataKind.Numeric, new FieldId("Amount")), true, ColumnDataType.Number, false, false, cases));
            return model.AddTable(cases);
        }

        public Task<string> GetAppModelJsonForIngestion(AppId appId, IngestionId ingestionId, CancellationToken cancellationToken) => throw new NotSupportedException();
        public Task<string?> GetAppModelJsonForNewIngestionAsync(AppId appId, StageType stageType, CancellationToken cancellationToken) => throw new NotSupportedException();
        public Task<EditVersion> GetLatestEditForNewIngestionAsync(AppId appId, StageType stageType, CancellationToken cancellationToken) => throw new NotSupportedException();
    }

    /// <summary>
    /// One context is shared by every test that uses it, including the same
    /// MaterializationDetailsDto instance.
    /// </summary>
    internal static readonly IMaterializationContext Context = new MaterializationContext(
        MaterializeMode.Full, new AppModelDto(), new MaterializationDetailsDto(), null!, "dbt");

    internal static MessageReportingService Messages(UserMessages user) =>
        new(user, NullLogger<MessageReportingService>.Instance, new HostingEnvironment(), new DummyTelemetryService());

    [Fact]
    public async Task DuplicatePrimaryKeysAreNumberedAwayOrFailTheRun()
    {
        // Each answer pairs with the Distinct and Count columns of the counting query: the first
        // run gets 95 of 100, the second 50 of 100.
        var warehouse = new Warehouse(new[] { (95, 100) }, new[] { (50, 100) });
        var user = new UserMessages();
        var step = new HandleDuplicatePrimaryKeyMaterializationStepService(warehouse, new Provider(), Messages(user));

        // The first run keeps one row per key in a view numbered with ROW_NUMBER. The second run
        // throws after its count, making three statements in all.
        var details = await step.Execute(Context, default);
        await Assert.ThrowsAsync<QueryMaterializationValidationFailedException>(() => step.Execute(Context, default));

        Assert.Equal("__qm_uniq_pks_Cases", details.TableFqns["Cases"]);
        Assert.Equal("SELECT\nCOUNT(DISTINCT \"Cases\".\"Case_ID\") AS \"Distinct\",\nCOUNT(\"Cases\".\"Case_ID\") AS \"Count\"\nFROM \"Cases\"", warehouse.Sql[0]);
        Assert.Equal("CREATE OR ALTER VIEW \"__qm_uniq_pks_Cases\" AS\nWITH \"__subquery\" AS (\nSELECT\n\"Cases\".\"Case_ID\",\n\"Cases\".\"Amount\",\n"
            + "ROW_NUMBER() OVER(PARTITION BY \"Cases\".\"Case_ID\" ORDER BY \"Cases\".\"Case_ID\" ASC) AS \"__index\"\nFROM \"Cases\"\n)\n"
            + "SELECT\n\"__subquery\".\"Case_ID\",\n\"__subquery\".\"Amount\"\nFROM \"__subquery\"\nWHERE 1 = \"__subquery\".\"__index\"", warehouse.Sql[1]);
        Assert.Equal(3, warehouse.Sql.Count);
        // Two messages are raised over the two runs.
        Assert.Equal(2, user.Messages.Count);
    }

    [Fact]
    public async Task TablesAreCopiedAndCountedBeforeLaterStepsReadThem()
    {
        // The single answer, 3, is taken by the COUNT_BIG query that follows the copy.
        var warehouse = new Warehouse(new[] { 3L });
        var step = new InstantiateViewsMaterializationStepService(warehouse, new Provider(), Messages(new UserMessages()), new DummyTelemetryService());

        var details = await step.Execute(Context, default);

        Assert.Equal("__qm_instantiate_Cases", details.TableFqns["Cases"]);
        // The copy is rebuilt from scratch in one batch: dropped if present, filled by SELECT INTO
        // from Cases, and given a clustered columnstore index. Only then are its rows counted.
        Assert.Equal(["DROP TABLE IF EXISTS \"__qm_instantiate_Cases\";\nSELECT\n*\nINTO \"__qm_instantiate_Cases\"\nFROM \"Cases\";\n"
            + "CREATE CLUSTERED COLUMNSTORE INDEX \"__cci:__qm_instantiate_Cases\" ON \"__qm_instantiate_Cases\"",
            "SELECT\nCOUNT_BIG(*) AS \"Count\"\nFROM \"__qm_instantiate_Cases\""], warehouse.Sql);
    }
}
