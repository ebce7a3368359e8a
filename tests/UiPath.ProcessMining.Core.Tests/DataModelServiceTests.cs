/*
 * Tests DataModelService and DataModelValidator in several steps. A user data model is checked
 * against the app and the warehouse column types, and its errors are sent to telemetry. Stored
 * apps are read back into a new data model, and an applied model is merged into the app and saved
 * as an edit. The tests also cover typing of dbt output columns and checks on foreign-key
 * structure. The nested Provider turns a data model into tables and a table graph, Fake answers
 * interface calls by method name while recording them, Db gives each test its own in-memory
 * metadata store, and Complexity sets the allowed model complexity.
 */
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.FeatureFlags;
using UiPath.ProcessMining.Core.FeatureFlags.Contract;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Repositories.ProcessAppEdits;
using UiPath.ProcessMining.Core.Repositories.Stages;
using UiPath.ProcessMining.Core.Services;
using UiPath.ProcessMining.Core.Services.DataModel;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Construction;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;
using UiPath.ProcessMining.Core.Services.Telemetry;

namespace UiPath.ProcessMining.Core.Tests;

/// <summary>A user data model checked against the app and the warehouse columns before it is saved.</summary>
public class DataModelServiceTests
{
    /// <summary>Hands out the app's JSON, and builds its table graph from the data model as ingestion does.</summary>
    private sealed class Provider(AppModelDto app) : IAppModelProviderService
    {
        /// <summary>
        /// Creates one table per data-model table, marking events tables as inputs, with an IdField
        /// for the key and a ReferenceField for each foreign key. Field ids join table and column:
        /// the key Case_ID of Cases becomes Cases_Case_ID, and a foreign key from Items to Cases
        /// points at Cases_Case_ID and gets its own id, Items_Case_ID.
        /// </summary>
        public AppModel FromDto(AppModelDto dto, AppModelDetails details, bool internalPmtFieldsOptional = false)
        {
            var model = new AppModel();
            // Throws if the details carry no user data model.
            var tables = details.UserDataModelDto!.Tables;
            FieldId Id(string table, ColumnId column) => new($"{table}_{column}");
            foreach (var t in tables)
            {
                var table = new Table(t.Name, t.Name, false, t is DataModelEventDto ? TableAttributes.EventsInputTable : TableAttributes.None);
                if (t.PrimaryKey is { } pk)
                    table.AddField(new IdField(new IdFieldDto(pk, Id(t.Name, pk)), true, ColumnDataType.Text, false, false, table));
                foreach (var fk in t.ForeignKeys)
                    table.AddField(new ReferenceField(new ReferenceFieldDto(Id(fk.Table, tables.Single(r => r.Name == fk.Table).PrimaryKey!.Value), fk.Column,
                        Id(t.Name, fk.Column)), true, ColumnDataType.Text, false, table, model.Resolver));
                model.AddTable(table);
            }
            // The graph is built only after every table has been added, so it covers all of them.
            model.TableGraph = new TableGraph(model.Tables.Values.ToHashSet());
            return model;
        }

        /// <summary>
        /// Only this loader answers; the other two throw, so any test that reaches them fails.
        /// </summary>
        public Task<string?> GetAppModelJsonForNewIngestionAsync(AppId appId, StageType stageType, CancellationToken cancellationToken) =>
            Task.FromResult<string?>(AppSerialization.SerializeApp(app));
        public Task<string> GetAppModelJsonForIngestion(AppId appId, IngestionId ingestionId, CancellationToken cancellationToken) => throw new NotSupportedException();
        public Task<EditVersion> GetLatestEditForNewIngestionAsync(AppId appId, StageType stageType, CancellationToken cancellationToken) => throw new NotSupportedException();
    }

    /// <summary>Answers each call by its method's name, and records the calls.</summary>
    public class Fake : DispatchProxy
    {
        public Dictionary<string, object?> Answers { get; } = [];
        public List<(string Method, object?[] Args)> Calls { get; } = [];
        /// <summary>
        /// Returns the answer stored under the called method's name, or null when none was set.
        /// </summary>
        protected override object? Invoke(MethodInfo? method, object?[]? args)
        {
            Calls.Add((method!.Name, args!));
            return Answers.GetValueOrDefault(method.Name);
        }

        /// <summary>
        /// Create always returns a proxy derived from Fake, so the pattern always matches and the
        /// cast exposes Answers and Calls.
        /// </summary>
        public static (T, Fake) Of<T>() where T : class => Create<T, Fake>() is var proxy ? (proxy, (Fake)(object)proxy) : default;
    }

    /// <summary>
    /// Every call uses a new database name, which keeps the edits of each test apart.
    /// </summary>
    private static MetadataDbContext Db() => new(new DbContextOptionsBuilder<MetadataDbContext>().UseInMemoryDatabase(Guid.NewGuid().ToString()).Options,
        new MetadataDbContextSchemaNameService(), Options.Create(new TelemetrySettings()), NullLogger<MetadataDbContext>.Instance);
    /// <summary>
    /// Sets the AllowedDatamodelComplexity flag to the given number.
    /// </summary>
    private static AppSettingsFeatureProvider Complexity(int allowed) => new(Options.Create(new FeatureFlagsOptions
        { Features = new() { ["AllowedDatamodelComplexity"] = new { Number = allowed } } }), NullLogger<AppSettingsFeatureProvider>.Instance);

    /// <summary>A second-format process on Cases, mined from the activities of Events.</summary>
    private static readonly ProcessV2Dto Process = new(new ProcessId("p"), "P", MinerType.DirectlyFollows,
        new ProcessV2ObjectDto("Cases", C("Case_ID")), [new ProcessV2EventDto("Events", C("Activity"))]);

    private static ColumnId C(string name) => new(name);
    private static DataModelForeignKeyDto Fk(string table, string column) => new(table, C(column));
    /// <summary>
    /// Passing a null pk gives a table without a key.
    /// </summary>
    private static DataModelTableDto T(string name, string? pk, params DataModelForeignKeyDto[] fks) => new(name, [.. fks], pk is null ? null : C(pk));
    /// <summary>
    /// The column name doubles as the field id.
    /// </summary>
    private static DatabaseColumnDto Col(string name, ColumnDataType type) => new(C(name), new FieldId(name), type);

    [Fact]
    public async Task ModelIsCheckedAgainstWarehouseColumnsAndItsErrorsAreLogged()
    {
        // The app defines Amount as a numeric field on Cases.
        var app = new AppModelDto { Data = new AppData { Tables = [new TableDto("Cases", "Cases", [new ColumnFieldDto(C("Amount"), DataKind.Numeric, new FieldId("Amount"))])] } };
        var model = new DataModelDto([
            T("Cases", "Case_ID"), T("Items", "Item_ID", Fk("Cases", "Case_ID")), T("Invoices", "Invoice_ID", Fk("Cases", "Case_ID")),
            new DataModelEventDto("Events", [Fk("Cases", "Case_ID")], null, C("Activity"), C("Event_end"), StartColumn: C("Event_start")),
        ]);
        // Event_end is missing, Event_start and Cases.Amount are Text, and Events.Case_ID is
        // Number while Cases.Case_ID is Text.
        var columns = new DatabaseColumnsDto(new Dictionary<string, IReadOnlyCollection<DatabaseColumnDto>>
        {
            ["Cases"] = [Col("Case_ID", ColumnDataType.Text), Col("Amount", ColumnDataType.Text)],
            ["Items"] = [Col("Item_ID", ColumnDataType.Number), Col("Case_ID", ColumnDataType.Text)],
            ["Invoices"] = [Col("Invoice_ID", ColumnDataType.Number), Col("Case_ID", ColumnDataType.Text)],
            ["Events"] = [Col("Case_ID", ColumnDataType.Number), Col("Activity", ColumnDataType.Text), Col("Event_start", ColumnDataType.Text)],
        });
        var (telemetry, sent) = Fake.Of<ITelemetryService>();
        // An allowed complexity of 0 makes this model too complex.
        var service = new DataModelService(new Provider(app), null!, telemetry, null!, null!, Complexity(0));

        var checkedModel = await service.ValidateDataModelAndLogErrors(AppId.Empty, model, columns, false, default);
        // The same model is checked a second time, this time with the flag set to true.
        var imported = await service.ValidateDataModelAndLogErrors(AppId.Empty, model, columns, true, default);

        // Items -> Cases <- Invoices turns once, more than the flag allows.
        Assert.True(checkedModel.HasError);
        // Events.Case_ID, a Number against the Text key of Cases, is the only foreign key whose
        // type differs, and it gives the key-type mismatch.
        Assert.Equal(["ColumnTypeIncorrectError", "ColumnTypeIncorrectWarning", "ForeignKeyMismatchesPrimaryKeyType", "MissingColumnError", "ModelTooComplex"],
            checkedModel.Messages.Select(m => m.Key).Order());
        Assert.Equal("Event_end", checkedModel.Messages.Single(m => m.Key == "MissingColumnError").Details["column"]);
        Assert.Equal("Event_start", checkedModel.Messages.Single(m => m.Key == "ColumnTypeIncorrectError").Details["column"]);
        Assert.Equal("Amount", checkedModel.Messages.Single(m => m.Key == "ColumnTypeIncorrectWarning").Details["column"]);
        // With the flag set, the column messages drop out and only the complexity fault remains.
        Assert.Equal(["ModelTooComplex"], imported.Messages.Select(m => m.Key));
        // Every telemetry call goes to TrackDataModelEditError; the first carries text that
        // includes MissingColumnError, and the second carries exactly ModelTooComplex.
        Assert.Equal(nameof(ITelemetryService.TrackDataModelEditError), Assert.Single(sent.Calls.Select(c => c.Method).Distinct()));
        Assert.Contains("MissingColumnError", (string)sent.Calls[0].Args[0]!);
        Assert.Equal("ModelTooComplex", sent.Calls[1].Args[0]);
    }

    [Fact]
    public async Task ModelWithASecondFormatProcessWhoseColumnsAreAllThereIsAcceptedBeforeMining()
    {
        await using var db = Db();
        var edits = new ProcessAppEditRepository(db);
        var app = new AppModelDto { Data = new AppData { Tables = [new TableDto("Cases", "Cases", [new IdFieldDto(C("Case_ID"), new FieldId("Case_ID"))])] } };
        // Stores the app as an application edit in the repository that the real provider is built
        // on.
        await edits.AppendEditsAsync(TenantId.Empty, EditVersion.Empty, [new ProcessAppEdit(AppId.Empty, null, "application", AppSerialization.SerializeApp(app))], default);
        // The events table has no primary key, and End is its only time column.
        var model = new DataModelDto([T("Cases", "Case_ID"), new DataModelEventDto("Events", [Fk("Cases", "Case_ID")], null, C("Activity"), C("End"))], [Process]);
        var columns = new DatabaseColumnsDto(new Dictionary<string, IReadOnlyCollection<DatabaseColumnDto>>
        {
            ["Cases"] = [Col("Case_ID", ColumnDataType.Text)],
            ["Events"] = [Col("Case_ID", ColumnDataType.Text), Col("Activity", ColumnDataType.Text), Col("End", ColumnDataType.TimestampNtz)],
        });
        // An allowed complexity of 5 lets this two-table model through, and the real provider
        // loads the stored app.
        var service = new DataModelService(new AppModelProviderService(db, edits, null!, null!), null!, Fake.Of<ITelemetryService>().Item1, null!, null!, Complexity(5));

        var result = await service.ValidateDataModelAndLogErrors(AppId.Empty, model, columns, false, default);

        Assert.Empty(result.Messages);
    }

    [Fact]
    public async Task StoredAppWithProcessesOfBothFormatsIsReadBackIntoANewDataModel()
    {
        var v1 = new ProcessDto(new ProcessId("p1"), "P1", MinerType.DirectlyFollows,
            new EventLogDefinitionDto("Events", new FieldId("Activity"), new FieldId("End"), new FieldId("Throughput")), new ProcessCasesDefinitionDto("Cases", new FieldId("Case_ID")));
        var app = new AppModelDto { Data = new AppData { Processes = [v1, Process] } };
        // Only the Provider's JSON loader is used here, so every other dependency is null.
        var service = new DataModelService(new Provider(app), null!, null!, null!, null!, null!);

        // The v1 process comes back unchanged, while the V2 process keeps its object and its
        // single event.
        var processes = (await service.CreateNewDataModel(AppId.Empty, StageType.Dev, default))!.Processes;

        Assert.Equal(v1, processes[0]);
        Assert.Equal((Process.Object, Process.Events.Single()), (((ProcessV2Dto)processes[1]).Object, ((ProcessV2Dto)processes[1]).Events.Single()));
    }

    [Fact]
    public async Task AppliedModelAddsItsTablesAndTheWarehouseColumnsTheAppLacksAndIsSavedAsAnEdit()
    {
        var app = new AppModelDto { Data = new AppData { Tables = [new TableDto("Cases", "Cases", [new IdFieldDto(C("Case_ID"), new FieldId("Case_ID"))])] } };
        var details = new MaterializationDetailsDto { DatabaseColumns = new Dictionary<string, IReadOnlyCollection<DatabaseColumnDto>>
            { ["Cases"] = [Col("Case_ID", ColumnDataType.Text), Col("Amount", ColumnDataType.Number)] } };
        var model = new DataModelDto([T("Cases", "Case_ID"), T("Items", "Item_ID", Fk("Cases", "Case_ID"))]);
        // GetAsync answers with a stage whose last successful ingestion holds the warehouse
        // columns and the data model it used.
        var (stages, stage) = Fake.Of<IStageRepository>();
        stage.Answers["GetAsync"] = Task.FromResult(new Stage
            { SuccessfulIngestion = new Ingestion { DetailsJson = new IngestionDetails(details), UsedUserDatamodelJson = new AppDataModel(model) } });
        await using var db = Db();
        // The edit repository starts out empty.
        var service = new DataModelService(new Provider(app), stages, null!, new ProcessAppEditRepository(db), null!, null!);

        var applied = await service.ApplyAndSaveCurrentDataModel(AppId.Empty, PrincipalId.Empty, default);

        // Amount exists among the warehouse columns of Cases but not in the app, so it is added as
        // a new field, and its Number type becomes Numeric.
        Assert.Equal(["Amount"], applied.NewFields["Cases"]);
        Assert.Equal(DataKind.Numeric, applied.App.Data.Tables.Single(t => t.Id == "Cases").Fields.Single(f => f.Id == new FieldId("Amount")).DataKind);
        var items = applied.App.Data.Tables.Single(t => t.Id == "Items").Fields.OfType<ColumnFieldDto>();
        // The foreign key of Items becomes a reference to Case_ID, the key field id of Cases in
        // the app, and Item_ID becomes the id field of Items.
        Assert.Equal(new FieldId("Case_ID"), items.OfType<ReferenceFieldDto>().Single().Reference);
        Assert.Equal(C("Item_ID"), items.OfType<IdFieldDto>().Single().Column);
        // The first edit saved into the empty repository gets version 1, and its data holds the
        // new Items table.
        Assert.Equal(new EditVersion(1), applied.Version);
        Assert.Contains("Item_ID", db.ProcessAppEdits.Single().Data);
    }

    [Fact]
    public async Task DbtOutputColumnsAreReadPerTableWithTheirTypesAndNewFieldIds()
    {
        // The warehouse answers with two described columns of Cases.
        var warehouse = new QueryServicesMaterializationStepTests.Warehouse((object)new[]
        {
            new DescribeColumns.ColumnInfo("Cases", C("Case ID"), "NUMBER(38,0)", false),
            new DescribeColumns.ColumnInfo("Cases", C("End"), "TIMESTAMP_NTZ(9)", true),
        });
        var service = new DataModelService(null!, null!, null!, null!, warehouse, null!);

        var cases = (await service.QueryDbtDatabaseColumns(["Cases"], "dbt", default)).DatabaseColumns["Cases"];

        Assert.Equal([ColumnDataType.Number, ColumnDataType.TimestampNtz], cases.Select(c => c.DataType));
        // New field ids take the form F__table__column__ followed by 32 lowercase hex characters;
        // the space in Case ID becomes an underscore.
        Assert.Matches("^F__Cases__Case_ID__[0-9a-f]{32}$", cases.First().Id.Value);
    }

    [Fact]
    public void ForeignKeysMustPointOnceToAKeyedObjectTableOfTheModel()
    {
        // In this model, Items is declared twice and points at Cases through two columns, Events
        // points at Vendors, which is not in the model, Notes points at the events table, and Tags
        // points at Suppliers, which has no key.
        var model = new DataModelDto([
            T("Cases", "Case_ID"), T("Suppliers", null),
            T("Items", "Item_ID", Fk("Cases", "Case_ID"), Fk("Cases", "Other_case_ID")), T("Items", "Item_ID"),
            new DataModelEventDto("Events", [Fk("Vendors", "Vendor_ID")], null, C("Activity"), C("Event_end")),
            T("Notes", null, Fk("Events", "Event_ID")), T("Tags", null, Fk("Suppliers", "Supplier_ID")),
        ]);
        // A and B refer to each other, and the model has no other fault.
        var cycle = new DataModelDto([T("A", "A_ID", Fk("B", "B_ID")), T("B", "B_ID", Fk("A", "A_ID"))]);
        var app = new AppModelDto();

        var messages = DataModelValidator.ValidateDataModelMessageDetails(app, model, null, 5, new Provider(app));
        var cycleMessages = DataModelValidator.ValidateDataModelMessageDetails(app, cycle, null, 5, new Provider(app));

        // Each expected key appears once, so one message is raised for each kind of fault.
        Assert.Equal(["DisallowedReference", "DuplicateTable", "MissingPrimaryKeyForTable", "MissingrequiredTable", "MoreThanOneObjectReference"], messages.Select(m => m.Key.ToString()).Order());
        // The cycle yields only TablesFormCycle and no other message.
        Assert.Equal([ErrorMessageKeys.TablesFormCycle], cycleMessages.Select(m => m.Key));
    }
}
