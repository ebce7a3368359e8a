/*
 * Runs three materialization steps against the recording Warehouse from
 * QueryServicesMaterializationStepTests: calculated fields, input table indexes and statistics,
 * and anomaly detection. That Warehouse compiles every statement to SQL Server text and answers
 * queries from a queue in order. The local Provider supplies the app model. Failing wraps the
 * Warehouse and turns chosen statements into SqlExceptions built by SqlError, and Described shapes
 * the table-description answers. Each test checks the recorded SQL, the details returned and any
 * user messages.
 */
using System.Data;
using System.Reflection;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Apps.Optimizations;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Model.Queries.Expressions;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.Operators.Arithmetic;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.ValueSource;
using UiPath.ProcessMining.Core.Repositories.SetOfRules;
using UiPath.ProcessMining.Core.Services;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Construction;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Query.Services.ApplicationMetadataContext;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;
using UiPath.ProcessMining.ErrorReporting.UserMessageContainer;
using static UiPath.ProcessMining.Core.Tests.QueryServicesMaterializationStepTests;

namespace UiPath.ProcessMining.Core.Tests;

/// <summary>
/// The calculated-fields and input-index steps over an app of one cases table, with the warehouse
/// statements as SQL Server text.
/// </summary>
public class QueryServicesCalculatedFieldsAndIndexesTests
{
    /// <summary>Cases with a calculated Net = Amount - Discount; a shared node id makes Net invalid.</summary>
    private sealed class Provider(string? sharedNodeId = null, bool oneProcess = false) : IAppModelProviderService
    {
        /// <summary>
        /// Ignores its arguments and builds a fresh model on every call; Net is added after the
        /// Amount and Discount fields it reads.
        /// </summary>
        public AppModel FromDto(AppModelDto app, AppModelDetails details, bool internalPmtFieldsOptional = false)
        {
            var model = new AppModel { SupportsMultiProcess = true };
            var cases = new Table("Cases", "Cases", false);
            var caseId = new IdField(new IdFieldDto(new ColumnId("Case_ID"), new FieldId("CaseId")), true, ColumnDataType.Number, false, false, cases);
            cases.AddField(caseId);
            // The second anomaly detection test turns oneProcess on, which adds a single process p
            // whose cases use the case id field.
            if (oneProcess)
                model.Processes.Add(new ProcessDefinition(new ProcessId("p"), "p", MinerType.Inductive,
                    new ProcessCasesDefinition(caseId, null!, null!, null!, null!, null!, null!, null!, null!, null!, null!, null!),
                    null!, null!, null!, null!, null!, null!, null!, null!, null!));
            foreach (var name in new[] { "Amount", "Discount" })
                cases.AddField(new ColumnField(new ColumnFieldDto(new ColumnId(name), DataKind.Numeric, new FieldId(name)), true, ColumnDataType.Number, false, false, cases));
            // The subtraction and its left operand receive the same node id. The second
            // calculated-field test expects this to be reported as ExpressionNodesCannotShareIds.
            var id = sharedNodeId is null ? (ExpressionNodeId?)null : new ExpressionNodeId(sharedNodeId);
            cases.AddField(new CalculatedField(model.Resolver, new CalculatedFieldDto(new OperatorSubtractDto
            {
                Id = id,
                Left = new FieldReferenceDto { Id = id, Reference = new FieldId("Amount") },
                Right = new FieldReferenceDto { Reference = new FieldId("Discount") }
            }, DataKind.Numeric, new FieldId("Net")), true, false, cases));
            model.AddTable(cases);
            model.TableGraph = new TableGraph(new HashSet<Table> { cases });
            return model;
        }

        public Task<string> GetAppModelJsonForIngestion(AppId appId, IngestionId ingestionId, CancellationToken cancellationToken) => throw new NotSupportedException();
        public Task<string?> GetAppModelJsonForNewIngestionAsync(AppId appId, StageType stageType, CancellationToken cancellationToken) => throw new NotSupportedException();
        public Task<EditVersion> GetLatestEditForNewIngestionAsync(AppId appId, StageType stageType, CancellationToken cancellationToken) => throw new NotSupportedException();
    }

    /// <summary>
    /// Each call gets its own in-memory EF database, named by a new Guid, so set-of-rules data
    /// never carries over between tests. The application context is configured with a new app id
    /// and nothing else.
    /// </summary>
    private static CalculatedFieldsMaterializationStepService CalculatedFields(Warehouse warehouse, Provider provider, UserMessages user)
    {
        var db = new MetadataDbContext(new DbContextOptionsBuilder<MetadataDbContext>().UseInMemoryDatabase(Guid.NewGuid().ToString()).Options,
            new MetadataDbContextSchemaNameService(), Options.Create(new TelemetrySettings()), NullLogger<MetadataDbContext>.Instance);
        var application = new ApplicationMetadataContext();
        application.Configure(AppId.New(), null, null, null);
        return new(warehouse, provider, Messages(user), application, new SetOfRulesRepository(db, null!, null!));
    }

    [Fact]
    public async Task CalculatedFieldsAreStoredInAViewThatLaterQueriesRead()
    {
        var warehouse = new Warehouse();
        var user = new UserMessages();

        var details = await CalculatedFields(warehouse, new Provider(), user).Execute(Context, default);

        // The inner query computes Net, giving NULL when the case id is NULL. The outer select
        // exposes it as __qm_Materialized_cf_Net beside the source columns and renames CaseId back
        // to Case_ID.
        Assert.Equal("""
            CREATE OR ALTER VIEW "__qm_calcfields_Cases" AS
            WITH "__CalculatedFieldSource" AS (
            SELECT
            IIF("Cases"."Case_ID" IS NULL, NULL, ("Cases"."Amount" - "Cases"."Discount")) AS "Net",
            "Cases"."Case_ID" AS "CaseId",
            "Cases"."Amount",
            "Cases"."Discount"
            FROM "Cases"
            )
            SELECT
            "__CalculatedFieldSource"."CaseId" AS "Case_ID",
            "__CalculatedFieldSource"."Amount",
            "__CalculatedFieldSource"."Discount",
            "__CalculatedFieldSource"."Net" AS "__qm_Materialized_cf_Net"
            FROM "__CalculatedFieldSource"
            """, Assert.Single(warehouse.Sql));
        // Later queries read Cases through the view, and a single hint tells them to use the
        // materialized column in place of Net.
        Assert.Equal("__qm_calcfields_Cases", details.TableFqns["Cases"]);
        var hint = Assert.IsType<OptimizationReplacePrecomputedCalculatedFieldDto>(Assert.Single(details.GetOptimizationHints()));
        Assert.Equal(new FieldId("__qm_Materialized_cf_Net"), hint.ReplacementFieldId);
        Assert.Empty(user.Messages);
    }

    [Fact]
    public async Task AnInvalidCalculatedFieldIsReportedUnderItsNameAndStillStored()
    {
        var warehouse = new Warehouse();
        var user = new UserMessages();

        await CalculatedFields(warehouse, new Provider("n"), user).Execute(Context, default);

        // The field-level message comes first, keyed to the field name Net, and the node id error
        // follows it. The field is still written to the view.
        Assert.Equal(["MessagesForCalculatedField", "ExpressionNodesCannotShareIds"], user.Messages.Select(m => m.Key));
        Assert.Equal("Net", user.Messages[0].Details["field"]);
        Assert.Contains("AS \"__qm_Materialized_cf_Net\"", Assert.Single(warehouse.Sql));
    }

    /// <summary>Passes everything to the warehouse, then fails the admin commands whose SQL starts with a key.</summary>
    private sealed class Failing(Warehouse warehouse, Dictionary<string, int> errors) : IQueryExecutor
    {
        public Task<IEnumerable<T>> QueryWarehouseAsync<T>(IQuery query, CancellationToken cancellationToken) =>
            warehouse.QueryWarehouseAsync<T>(query, cancellationToken);

        /// <summary>
        /// The statement is recorded before any error is thrown, so a failed command still appears
        /// in Sql. The first key that prefixes the last recorded statement decides the error
        /// number, and only one error is thrown.
        /// </summary>
        public async Task ExecuteWarehouseAdminCommandAsync(IStatement statement, CancellationToken cancellationToken)
        {
            await warehouse.ExecuteWarehouseAdminCommandAsync(statement, cancellationToken);
            foreach (var error in errors.Where(e => warehouse.Sql[^1].StartsWith(e.Key)))
                throw SqlError(error.Value);
        }

        public Task<(IDbConnection Connection, CommandDefinition CommandDef)> GetConnectionAndCommandAsync(IQuery query, CancellationToken cancellationToken) => throw new NotSupportedException();
        public Task<T> TryExecuteWarehouseQueryAsync<T>(Func<Task<T>> func) => func();
    }

    /// <summary>SqlClient builds its exceptions only internally.</summary>
    private static SqlException SqlError(int number)
    {
        const BindingFlags Internal = BindingFlags.NonPublic | BindingFlags.Instance;
        // SqlErrorCollection and SqlError are created through reflection, and the error is added
        // with the internal Add. The SqlError gets the given number, state 0, class 16 and empty
        // texts. SqlException.Number reads that number back from the first error.
        var errors = (SqlErrorCollection)Activator.CreateInstance(typeof(SqlErrorCollection), true)!;
        typeof(SqlErrorCollection).GetMethod("Add", Internal)!.Invoke(errors,
            [Activator.CreateInstance(typeof(SqlError), Internal, null, [number, (byte)0, (byte)16, "", "", "", 0, null], null)]);
        return (SqlException)Activator.CreateInstance(typeof(SqlException), Internal, null, ["", errors, null, Guid.Empty], null)!;
    }

    /// <summary>
    /// A trailing '*' marks a view and is stripped from the name; other names are base tables. For
    /// example, "__pmt_Events*" becomes a view named __pmt_Events.
    /// </summary>
    private static object Described(params string[] tables) => (DescribeTables.TableInfo[])
        [.. tables.Select(t => new DescribeTables.TableInfo { Name = t.TrimEnd('*'), Type = new(t.EndsWith('*') ? DescribeTables.TableType.View : DescribeTables.TableType.BaseTable) })];

    [Fact]
    public async Task MinedInputTablesGetAColumnStoreIndexAndStatistics()
    {
        // Only the base table __pmt_Cases gets work after the description; the view __pmt_Events
        // gets neither an index nor statistics.
        var warehouse = new Warehouse(Described("__pmt_Cases", "__pmt_Events*"));

        var details = await new CreateInputTableIndexesAndStatisticsMaterializationStepService(warehouse, new Provider(), Messages(new UserMessages()))
            .Execute(Context, default);

        // The step returns the context's own details object.
        Assert.Same(Context.QmDetailsDto, details);
        Assert.Equal(4, warehouse.Sql.Count);
        Assert.Equal("""
            SELECT
            "INFORMATION_SCHEMA"."TABLES"."TABLE_NAME" AS "Name",
            "INFORMATION_SCHEMA"."TABLES"."TABLE_TYPE" AS "Type"
            FROM "INFORMATION_SCHEMA"."TABLES"
            WHERE ("INFORMATION_SCHEMA"."TABLES"."TABLE_SCHEMA" = SCHEMA_NAME() AND "INFORMATION_SCHEMA"."TABLES"."TABLE_NAME" IN (@0))
            ORDER BY "INFORMATION_SCHEMA"."TABLES"."TABLE_NAME" ASC OFFSET 0 ROWS
            """, warehouse.Sql[0]);
        // The second statement looks up the index by its name, and the index creation and the
        // statistics follow it.
        Assert.Contains("WHERE i.name = N'__pmt_IDX_ColumnStore___pmt_Cases'", warehouse.Sql[1]);
        Assert.Equal(["CREATE CLUSTERED COLUMNSTORE INDEX \"__pmt_IDX_ColumnStore___pmt_Cases\" ON \"__pmt_Cases\"",
            "CREATE STATISTICS \"__stats:__pmt_Cases\" ON \"__pmt_Cases\" (\"*\")"], warehouse.Sql[2..]);
    }

    [Fact]
    public async Task TablesTheMinerDidNotWriteGetStatisticsOnly()
    {
        // A table without the __pmt_ prefix gets no index, so the two statements are the
        // description and the statistics.
        var warehouse = new Warehouse(Described("Cases"));

        await new CreateInputTableIndexesAndStatisticsMaterializationStepService(warehouse, new Provider(), Messages(new UserMessages()))
            .Execute(Context, default);

        Assert.Equal("CREATE STATISTICS \"__stats:Cases\" ON \"Cases\" (\"*\")", warehouse.Sql[^1]);
        Assert.Equal(2, warehouse.Sql.Count);
    }

    [Fact]
    public async Task AMissingIndexIsIgnoredAFullWarehouseEndsTheStatisticsAndOtherErrorsFail()
    {
        // The two answers serve the two runs in order: A and B for the first run, A alone for the
        // second.
        var warehouse = new Warehouse(Described("__pmt_A", "__pmt_B"), Described("__pmt_A"));
        var step = new CreateInputTableIndexesAndStatisticsMaterializationStepService(
            new Failing(warehouse, new() { ["DECLARE"] = 1173, ["CREATE STATISTICS"] = 1105 }), new Provider(), Messages(new UserMessages()));

        await step.Execute(Context, default);

        // Trace of the first run: the description, then the index statements for A and for B. Each
        // fails with 1173 and is passed over, with no CREATE INDEX after it. Statistics on A then
        // fail with 1105, after which B gets no statistics, making four statements in all.
        Assert.Equal(4, warehouse.Sql.Count);
        Assert.StartsWith("CREATE STATISTICS \"__stats:__pmt_A\"", warehouse.Sql[^1]);
        var failing = new CreateInputTableIndexesAndStatisticsMaterializationStepService(
            new Failing(warehouse, new() { ["DECLARE"] = 208 }), new Provider(), Messages(new UserMessages()));
        // Error 208 on the index statement is not passed over; it reaches the caller with its
        // number intact.
        Assert.Equal(208, (await Assert.ThrowsAsync<SqlException>(() => failing.Execute(Context, default))).Number);
    }

    [Fact]
    public async Task AnomalyDetectionLooksForTheMinersTablesInTheDefaultSchema()
    {
        // Only one answer is queued, so a second query would find the queue empty and throw. The
        // single description asks for two tables in the default schema.
        var warehouse = new Warehouse((object)Array.Empty<DescribeColumns.ColumnInfo>());

        var details = await new DetermineAnomalyDetectionMaterializationStepService(warehouse, new Provider()).Execute(Context, default);

        Assert.Same(Context.QmDetailsDto, details);
        Assert.Contains("WHERE (\"INFORMATION_SCHEMA\".\"COLUMNS\".\"TABLE_SCHEMA\" = SCHEMA_NAME() AND \"INFORMATION_SCHEMA\".\"COLUMNS\".\"TABLE_NAME\" IN (@0, @1))",
            Assert.Single(warehouse.Sql));
    }

    [Fact]
    public async Task AnomalyDetectionTypesTheEventCasesReferenceAsTheEventIdItPointsTo()
    {
        // The column answer serves the description; the array holding 3 answers the step's next
        // query.
        var warehouse = new Warehouse((DescribeColumns.ColumnInfo[])[new("__pmt_HIGH_LEVEL_EVENTS", new ColumnId("HIGH_LEVEL_EVENT_ID"), "NUMBER", true),
            new("__pmt_HIGH_LEVEL_EVENT_CASES", new ColumnId("HIGH_LEVEL_EVENT_ID"), "NUMBER", true)], new[] { 3 });

        var details = await new DetermineAnomalyDetectionMaterializationStepService(warehouse, new Provider(oneProcess: true)).Execute(Context, default);

        // The HIGH_LEVEL_EVENT_ID columns of both tables must end up with the same data type in
        // the returned details.
        Assert.Equal(details.DatabaseColumns["__pmt_HIGH_LEVEL_EVENTS"].Single(c => c.Column.Value == "HIGH_LEVEL_EVENT_ID").DataType,
            details.DatabaseColumns["__pmt_HIGH_LEVEL_EVENT_CASES"].Single(c => c.Column.Value == "HIGH_LEVEL_EVENT_ID").DataType);
    }
}
