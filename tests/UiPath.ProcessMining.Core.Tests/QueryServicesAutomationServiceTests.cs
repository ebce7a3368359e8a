/*
 * Checks AutomationService end to end against an in-memory SQLite database and an Orchestrator
 * handler that answers with fixed folders. Each test seeds the JOBS, QUEUEITEMS and
 * AUTOMATIONTRACKER tables created in the constructor, builds the service through Service, and
 * asserts on its answer. The connection is opened in the constructor and closed in Dispose. xUnit
 * builds a new instance for each test, so every test starts from empty tables. The folder ids
 * given to Orchestrator decide which folders the user can see.
 */
using System.Net;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Text.Json;
using Dapper;
using Microsoft.AspNetCore.Http;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using UiPath.Orchestrator.Web.ClientV3;
using UiPath.PlatformServices.Services;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Services.Query.Ast.Transform;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Query.Services.Automation;
using UiPath.ProcessMining.Database.Snowflake;

namespace UiPath.ProcessMining.Core.Tests;

/// <summary>
/// AutomationService on SQL Server's insights queries (plain table names) in the Snowflake dialect
/// SQLite reads, run on SQLite tables, with the user's Orchestrator folders answered over HTTP.
/// </summary>
public sealed class QueryServicesAutomationServiceTests : IDisposable
{
    /// <summary>
    /// Hands the default SnowflakeOptions to every caller, whatever options name is asked for.
    /// </summary>
    private sealed class Options : IOptionsSnapshot<SnowflakeOptions>
    {
        public SnowflakeOptions Value { get; } = new();
        public SnowflakeOptions Get(string? name) => Value;
    }

    /// <summary>
    /// Acts as both the client factory and the message handler. Every request, whatever its path,
    /// gets an OK response listing one folder per given id, named "F" plus the id. The URI of the
    /// last request is kept in Requested.
    /// </summary>
    private sealed class Orchestrator(params long[] folderIds) : HttpMessageHandler, IHttpClientFactory
    {
        public Uri? Requested;
        /// <summary>
        /// Passing false keeps the handler alive when a client built here is disposed, so the same
        /// instance keeps answering and recording.
        /// </summary>
        public HttpClient CreateClient(string name) => new(this, false);

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken ct)
        {
            Requested = request.RequestUri;
            return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK)
                { Content = JsonContent.Create(folderIds.Select(id => new ExtendedFolderDto { Id = id, FullyQualifiedName = $"F{id}" })) });
        }
    }

    private readonly TenantId _tenant = new(Guid.NewGuid());
    private readonly SqliteConnection _db = new("Data Source=:memory:");

    public QueryServicesAutomationServiceTests()
    {
        _db.Open();
        // SQLite has no JSON_EXTRACT_PATH_TEXT, so the Snowflake-dialect queries need it
        // registered here. A null document or a missing top-level key gives null; otherwise the
        // property's text is returned, e.g. '{"XUiPathSourceKey":"j1"}' with that key gives j1.
        _db.CreateFunction("JSON_EXTRACT_PATH_TEXT", (string? json, string key) => json is null ? null
            : JsonDocument.Parse(json).RootElement.TryGetProperty(key, out var v) ? v.ToString() : null);
        _db.Execute("""
            CREATE TABLE JOBS (TENANTKEY TEXT, JOBKEY TEXT, PARENTJOBKEY TEXT, PROCESSNAME TEXT, DISPLAYNAME TEXT, PROCESSTYPE INTEGER,
                ORGUNITFULLYQUALIFIEDNAME TEXT, ORGANIZATIONUNITID INTEGER);
            CREATE TABLE QUEUEITEMS (CREATORJOBKEY TEXT, EXECUTORJOBKEY TEXT, ORGUNITFULLYQUALIFIEDNAME TEXT, ORGANIZATIONUNITID INTEGER);
            CREATE TABLE AUTOMATIONTRACKER (TENANTKEY TEXT, TRANSACTIONNAME TEXT, ATTRIBUTES TEXT, TIMESTAMP TEXT);
            """);
    }

    public void Dispose() => _db.Dispose();

    /// <summary>
    /// The HTTP context's user carries the TenantId and AccountId claims. The folder URI asserted
    /// in the second test contains that AccountId (the empty Guid) and the tenant under the
    /// orch.test base.
    /// </summary>
    private AutomationService Service(Orchestrator orchestrator) => new(
        new SqlInsightsReadDbQueryExecutor(new DataQueryCompiler(new SnowflakeTransformerService()), new QueryExecutorTests.Pool(_db)),
        new SqlServerAutomationAppsQueries(new Options()), orchestrator, new PlatformUriService(new Uri("http://orch.test/")),
        new HttpContextAccessor { HttpContext = new DefaultHttpContext { User = new ClaimsPrincipal(new ClaimsIdentity([
            new Claim("TenantId", _tenant.ToString()), new Claim("AccountId", Guid.Empty.ToString())])) } },
        NullLogger<AutomationService>.Instance);

    [Fact]
    public async Task TransactionDetailsListEachTransactionsAutomationsWithTheirLabels()
    {
        // The tracker rows store the tenant upper-cased, and the expected details still count them
        // as this tenant's rows.
        var t = _tenant.ToString().ToUpper();
        // Expected outcome per row: the repeated Invoice rows for j1 give a single Bot entry, and
        // the awaited job key j2 adds Helper. The '{}' row names no job and adds nothing. The
        // NULL-named row and the other tenant's Claim row are left out.
        _db.Execute("""
            INSERT INTO JOBS (JOBKEY, DISPLAYNAME, PROCESSTYPE) VALUES ('j1', 'Bot', 1), ('j2', 'Helper', 4), ('j3', 'Api', 6);
            INSERT INTO AUTOMATIONTRACKER VALUES (@t, 'Invoice', '{"XUiPathSourceKey":"j1"}', ''), (@t, 'Invoice', '{"XUiPathSourceKey":"j1"}', ''),
                (@t, 'Invoice', '{"XUiPathAwaitedJobKey":"j2","XUiPathSourceKey":"j1"}', ''), (@t, 'Invoice', '{}', ''),
                (@t, 'Order', '{"XUiPathSourceKey":"j3"}', ''), (@t, NULL, '{"XUiPathSourceKey":"j1"}', ''), ('other', 'Claim', '{"XUiPathSourceKey":"j1"}', '');
            """, new { t });

        var details = await Service(new Orchestrator()).GetTransactionDetailsAsync(_tenant, default);

        Assert.Equal(["Invoice", "Order"], details.Keys.Order());
        // Process type 1 is labelled RPA and type 4 Agent; type 6, the Api job below, gets no
        // label.
        Assert.Equal([new("Bot", "RPA"), new("Helper", "Agent")], details["Invoice"].OrderBy(d => d.AutomationName));
        Assert.Equal([new TransactionDetails("Api", null!)], details["Order"]);
    }

    [Fact]
    public async Task AnOrchestrationIsDeniedWhenAChildProcessRunsInAFolderTheUserCannotSee()
    {
        var t = _tenant.ToString();
        // p1 is the orchestration. Its children c1 and c2 sit in folders 1 and 2, and c1's own
        // child x1 sits in folder 3.
        _db.Execute("""
            INSERT INTO JOBS VALUES (@t, 'p1', NULL, 'Main', 'Main', 2, 'F1', 1), (@t, 'c1', 'p1', 'Child', 'Child', 1, 'F1', 1),
                (@t, 'c2', 'p1', 'Child', 'Child', 1, 'F2', 2), (@t, 'x1', 'c1', 'Grandchild', 'Grandchild', 1, 'F3', 3);
            INSERT INTO QUEUEITEMS VALUES ('p1', NULL, 'F1', 1);
            """, new { t });
        var seesOne = new Orchestrator(1);

        Assert.False(await Service(seesOne).ValidateAccessToProcessAsync(_tenant, "Main", DataSourceType.AutomationOrchestration, default));
        // Seeing folders 1 and 2 is enough: x1's folder 3 stays hidden and still does not deny
        // access.
        Assert.True(await Service(new Orchestrator(1, 2)).ValidateAccessToProcessAsync(_tenant, "Main", DataSourceType.AutomationOrchestration, default));
        Assert.Equal($"http://orch.test/{Guid.Empty}/{_tenant}/orchestrator_/api/FoldersNavigation/GetAllFoldersForCurrentUser?", seesOne.Requested!.ToString());
    }
}
