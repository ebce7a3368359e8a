/*
 * Runs Prepare steps, alone or through MaterializationService over a two-step order, against apps
 * built by a Provider that rebuilds the app on each FromDto call. The provider maps each table id
 * through the details' TableFqns. A table renamed by one step therefore gets its new name when the
 * next step asks for the app. The helpers add tables whose fields carry a flag saying whether
 * their column exists, which drives the required-field check. Reported user messages and recorded
 * SQL are then compared with the expected keys and text.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting.Internal;
using Microsoft.Extensions.Logging.Abstractions;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Common;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services;
using UiPath.ProcessMining.Core.Services.MessageReporting;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Query.Services.Materialization;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;
using UiPath.ProcessMining.Core.Services.Telemetry;
using UiPath.ProcessMining.ErrorReporting;
using UiPath.ProcessMining.ErrorReporting.UserMessageContainer;
using Warehouse = UiPath.ProcessMining.Core.Tests.QueryServicesMaterializationStepTests.Warehouse;

namespace UiPath.ProcessMining.Core.Tests;

/// <summary>
/// The Prepare checks of required fields and references, and the event log of a multi-process app.
/// The provider builds the app anew for each call, with the table names the details hold.
/// </summary>
public class QueryServicesValidationStepsTests
{
    /// <summary>
    /// FromDto ignores the app DTO and builds from the callback; every other member throws
    /// NotSupportedException.
    /// </summary>
    private sealed class Provider(Func<Func<string, string>, AppModel> build) : IAppModelProviderService
    {
        /// <summary>
        /// A table id with no entry, or null TableFqns, keeps its own id as its name. For example,
        /// with TableFqns {Events: X}, Events is named X and Cases stays Cases.
        /// </summary>
        public AppModel FromDto(AppModelDto app, AppModelDetails details, bool internalPmtFieldsOptional = false) =>
            build(id => details.MaterializationDetails.TableFqns?.TryGetValue(id, out var fqn) == true ? fqn : id);
        public Task<string> GetAppModelJsonForIngestion(AppId appId, IngestionId ingestionId, CancellationToken cancellationToken) => throw new NotSupportedException();
        public Task<string?> GetAppModelJsonForNewIngestionAsync(AppId appId, StageType stageType, CancellationToken cancellationToken) => throw new NotSupportedException();
        public Task<EditVersion> GetLatestEditForNewIngestionAsync(AppId appId, StageType stageType, CancellationToken cancellationToken) => throw new NotSupportedException();
    }

    /// <summary>
    /// Each tuple gives the column, the field id, the kind, the referenced field id (used only for
    /// Reference) and whether the column exists.
    /// </summary>
    private static Table AddTable(AppModel app, Func<string, string> fqn, string id, params (string Column, string Id, DataKind Kind, string? Reference, bool Exists)[] fields)
    {
        var table = new Table(id, fqn(id), false);
        foreach (var (column, fieldId, kind, reference, exists) in fields)
        {
            // Id fields are numbers, and a Reference resolves its target through app.Resolver. Any
            // other kind becomes a column field, typed TimestampNtz for Timestamp and Text
            // otherwise.
            table.AddField(kind switch
            {
                DataKind.Id => new IdField(new IdFieldDto(new ColumnId(column), new FieldId(fieldId)), exists, ColumnDataType.Number, false, false, table),
                DataKind.Reference => new ReferenceField(new ReferenceFieldDto(new FieldId(reference!), new ColumnId(column), new FieldId(fieldId)), exists, ColumnDataType.Number, false, table, app.Resolver),
                _ => new ColumnField(new ColumnFieldDto(new ColumnId(column), kind, new FieldId(fieldId)), exists, kind == DataKind.Timestamp ? ColumnDataType.TimestampNtz : ColumnDataType.Text, false, false, table),
            });
        }
        app.AddTable(table);
        return table;
    }

    /// <summary>One process of the first format: cases, and events that refer to them.</summary>
    private static AppModel SingleProcessApp(Func<string, string> fqn, bool endExists = true)
    {
        // Cases holds only its id, and Events refers to it through EventCase. End's column exists
        // only when endExists is true.
        var app = new AppModel();
        AddTable(app, fqn, "Cases", ("Case_ID", "CaseId", DataKind.Id, null, true));
        AddTable(app, fqn, "Events", ("Event_ID", "EventId", DataKind.Id, null, true), ("Case_ID", "EventCase", DataKind.Reference, "CaseId", true),
            ("Activity", "Activity", DataKind.Nominal, null, true), ("Event_end", "End", DataKind.Timestamp, null, endExists));
        // The process uses Events as its event log, with Activity, End and an empty third field,
        // and Cases for its cases; internal fields may be absent.
        app.Processes.Add(new ProcessDto(new ProcessId("p"), "P", MinerType.DirectlyFollows,
            new EventLogDefinitionDto("Events", new FieldId("Activity"), new FieldId("End"), FieldId.Empty),
            new ProcessCasesDefinitionDto("Cases", new FieldId("CaseId"))).FromDto(app.Resolver, internalFieldsOptional: true));
        return app;
    }

    /// <summary>
    /// Each call makes a new reporting service that writes into the given container.
    /// </summary>
    private static MessageReportingService Messages(UserMessages user) =>
        new(user, NullLogger<MessageReportingService>.Instance, new HostingEnvironment(), new DummyTelemetryService());

    /// <summary>
    /// Prepare mode with the given details, which the provider reads for table names.
    /// </summary>
    private static MaterializationContext Context(MaterializationDetailsDto details) =>
        new(MaterializeMode.Prepare, new AppModelDto(), details, null!, "dbt");

    [Fact]
    public async Task RequiredFieldsWithoutDataFailTheRun()
    {
        // Shared by both runs below, so it collects the messages of both.
        var user = new UserMessages();
        // The data model names Finish as the end column of Events, and the failing run reports
        // that column as missing.
        var details = new MaterializationDetailsDto(DataModel: new DataModelDto(
            [new DataModelEventDto("Events", [], new ColumnId("Event_ID"), new ColumnId("Activity"), new ColumnId("Finish"))]));

        // Every column exists and the details are empty, so this run passes and reports nothing.
        var passed = await new ValidateRequiredFieldsMaterializationStepService(new Provider(fqn => SingleProcessApp(fqn)), Messages(user))
            .Execute(Context(new MaterializationDetailsDto()), default);
        // End's column is missing, so this run throws after reporting.
        await Assert.ThrowsAsync<QueryMaterializationValidationFailedException>(() =>
            new ValidateRequiredFieldsMaterializationStepService(new Provider(fqn => SingleProcessApp(fqn, endExists: false)), Messages(user))
                .Execute(Context(details), default));

        Assert.NotNull(passed);
        // Each message is keyed by its ColumnName detail when present and by FieldId otherwise:
        // first the missing column Finish, then the End field.
        Assert.Equal(["RequiredColumnIsMissing:Finish", "RequiredFieldIsMissingOrAllNull:End"],
            user.Messages.Select(m => $"{m.Key}:{m.Details.GetValueOrDefault("ColumnName") ?? m.Details["FieldId"]}"));
    }

    /// <summary>
    /// Places every given step under Prepare, in the given order.
    /// </summary>
    private sealed class Order(params Type[] steps) : IStepOrderService
    {
        public IEnumerable<(MaterializeMode mode, Type serviceType)> Steps => steps.Select(t => (MaterializeMode.Prepare, t));
    }

    [Fact]
    public async Task EventsWithoutCasesAreCountedThenDeletedByTheCleanup()
    {
        // Queued warehouse answers; the 2 becomes the warning's count of events without cases.
        var warehouse = new Warehouse(new[] { 2L }, new[] { 0L });
        var user = new UserMessages();
        var messages = Messages(user);
        var services = new ServiceCollection()
            .AddSingleton<IQueryExecutor>(warehouse)
            .AddSingleton<IAppModelProviderService>(new Provider(fqn => SingleProcessApp(fqn)))
            .AddSingleton<IMessageReportingService>(messages)
            .AddSingleton(new ValidateReferenceFieldDataContext { CasesWithoutEvents = true })
            .BuildServiceProvider();

        // Runs validation and then cleanup with these services; the returned details carry the
        // table names the cleanup set.
        var details = await new MaterializationService(services, messages, new DummyTelemetryService()).Execute(
            new Order(typeof(ValidateReferenceFieldDataMaterializationStepService), typeof(CleanupReferenceFieldViolationsMaterializationStepService)),
            new AppModelDto(), null!, null!, "dbt", default);

        var results = services.GetRequiredService<ValidateReferenceFieldDataContext>();
        // Validation writes its findings into the registered context object.
        Assert.True(results.EventsWithoutCases);
        Assert.False(results.CasesWithoutEvents);
        Assert.Empty(results.ForeignKeysWithBrokenReferences);
        var warning = Assert.Single(user.Messages, m => m.Category == MessageCategory.Warning);
        // Count, T1 and T2 report that 2 Events rows point to no Cases row and are to be deleted.
        Assert.Equal(("RecordsInTableWithNoCorrespondingRecordsToBeDeleted", "2", "Events", "Cases"), (warning.Key, warning.Details["Count"], warning.Details["T1"], warning.Details["T2"]));
        // Only events with a non-null Case_ID and no matching case are counted, using SQL Server's
        // COUNT_BIG.
        Assert.Equal("SELECT\nCOUNT_BIG(*) AS \"Count\"\nFROM \"Events\"\nWHERE (NOT(\"Events\".\"Case_ID\" IS NULL) AND NOT(EXISTS (\nSELECT\n1\nFROM \"Cases\"\n"
            + "WHERE \"Cases\".\"Case_ID\" = \"Events\".\"Case_ID\"\n)))", warehouse.Sql[0]);
        // Cleanup points Events at a new table name prefixed __qm_Prepare_refclean.
        Assert.Equal("__qm_Prepare_refclean__Events", details.TableFqns["Events"]);
        // Three statements are recorded, and the count query above comes first.
        Assert.Equal(3, warehouse.Sql.Count);
    }

    [Fact]
    public async Task ProcessEventLogStacksItsEventsTablesAndFeedsTheMiner()
    {
        // A second-format process: Orders are its cases and OrderEvents its events, with Action as
        // the activity column.
        var processDto = new ProcessV2Dto(new ProcessId("p"), "P", MinerType.DirectlyFollows,
            new ProcessV2ObjectDto("Orders", new ColumnId("Order_ID")), [new ProcessV2EventDto("OrderEvents", new ColumnId("Action"))]);
        // Supplies this process's event log table name and its virtual events view name.
        var tables = new MultiProcessTables(processDto.Id);
        var provider = new Provider(fqn =>
        {
            var app = new AppModel { SupportsMultiProcess = true };
            AddTable(app, fqn, "Orders", ("Order_ID", "OrderId", DataKind.Id, null, true));
            // Calculated_event_ID is the events' key, Order_ID refers to the orders, and Done is
            // the end time.
            AddTable(app, fqn, "OrderEvents", ("Calculated_event_ID", "EventKey", DataKind.Numeric, null, true), ("Order_ID", "EventOrder", DataKind.Reference, "OrderId", true),
                ("Action", "Action", DataKind.Nominal, null, true), ("Done", "Done", DataKind.Timestamp, null, true));
            // The event log table has only an id and the order reference in the model.
            AddTable(app, fqn, tables.EventLogTableName, ("Event_ID", "LogEventId", DataKind.Id, null, true), ("Order_ID", "LogOrder", DataKind.Reference, "OrderId", true));
            app.Processes.Add(processDto.FromDto(app.Resolver, internalFieldsOptional: true));
            return app;
        });
        // Answers 3 to the query whose result is reported as FilteredEventsCount.
        var warehouse = new Warehouse(new[] { 3L });
        var user = new UserMessages();
        // TableFqns and ExistingFields start empty; the data model gives OrderEvents the end
        // column Done.
        var details = new MaterializationDetailsDto(new Dictionary<string, string>(), ExistingFields: new HashSet<string>(), DataModel: new DataModelDto(
            [new DataModelEventDto("OrderEvents", [], null, new ColumnId("Name"), new ColumnId("Done"))], [processDto]));

        var result = await new EventLogV2MaterializationStepService(warehouse, provider, Messages(user)).Execute(Context(details), default);

        // The event log table name now resolves to the virtual view.
        Assert.Equal(tables.VirtualEventsTableName, result.TableFqns[tables.EventLogTableName]);
        // One warning about events that are not connected, then one message for each derived
        // object created.
        Assert.Equal(["EventsAreNotConnected", "CreatingNewDerivedTable", "CreatingNewDerivedTable"], user.Messages.Select(m => m.Key));
        Assert.Equal("3", user.Messages[0].Details["FilteredEventsCount"]);
        // The view maps OrderEvents onto the fixed event log columns. Attributes the events lack
        // become typed NULLs, Action becomes Activity and Calculated_event_ID becomes Event_ID.
        // Only events whose order exists are kept.
        Assert.Equal("CREATE OR ALTER VIEW \"__Virtual_EVENT_LOG_p\" AS\nSELECT\n\"OrderEvents\".\"Order_ID\",\n\"OrderEvents\".\"Action\" AS \"Activity\",\n"
            + "CAST(NULL AS NUMERIC) AS \"Event_order\",\nCAST(NULL AS DATETIME2) AS \"Event_start\",\n\"OrderEvents\".\"Done\" AS \"Event_end\",\n"
            + "CAST(NULL AS NVARCHAR(MAX)) AS \"Team_member\",\nCAST(NULL AS NVARCHAR(MAX)) AS \"Pts_job_ID\",\nCAST(NULL AS NVARCHAR(MAX)) AS \"Action_center_task_ID\",\n"
            + "CAST(NULL AS NUMERIC) AS \"Event_cost\",\nCAST(NULL AS BIT) AS \"Automated\",\nCAST(NULL AS NUMERIC) AS \"Event_processing_time\",\n"
            + "CAST(NULL AS NUMERIC) AS \"Parent_event_ID\",\n\"OrderEvents\".\"Calculated_event_ID\" AS \"Event_ID\"\nFROM \"OrderEvents\"\n"
            + "WHERE EXISTS (\nSELECT\n1\nFROM \"Orders\"\nWHERE \"Orders\".\"Order_ID\" = \"OrderEvents\".\"Order_ID\"\n)", warehouse.Sql[1]);
        // The view is then copied into EVENT_LOG_p, renaming Order_ID to Case_ID and Team_member
        // to Resource, and given a clustered columnstore index.
        Assert.Equal("DROP TABLE IF EXISTS \"EVENT_LOG_p\";\nSELECT\n\"__Virtual_EVENT_LOG_p\".\"Order_ID\" AS \"Case_ID\",\n\"__Virtual_EVENT_LOG_p\".\"Event_ID\",\n"
            + "\"__Virtual_EVENT_LOG_p\".\"Activity\",\n\"__Virtual_EVENT_LOG_p\".\"Event_end\",\n\"__Virtual_EVENT_LOG_p\".\"Event_order\",\n"
            + "\"__Virtual_EVENT_LOG_p\".\"Event_start\",\n\"__Virtual_EVENT_LOG_p\".\"Team_member\" AS \"Resource\",\n\"__Virtual_EVENT_LOG_p\".\"Parent_event_ID\"\n"
            + "INTO \"EVENT_LOG_p\"\nFROM \"__Virtual_EVENT_LOG_p\";\nCREATE CLUSTERED COLUMNSTORE INDEX \"__cci:EVENT_LOG_p\" ON \"EVENT_LOG_p\"", warehouse.Sql[3]);
        // The four event log fields are listed as existing under __p_Events; Order() sorts them so
        // the comparison is stable.
        Assert.Equal(["__p_Events.Activity", "__p_Events.Event_end", "__p_Events.Event_ID", "__p_Events.Order_ID"], result.ExistingFields.Order());
        // Four statements in all; the first and third are not checked here.
        Assert.Equal(4, warehouse.Sql.Count);
    }
}
