/*
 * Checks that the app model provider merges an app's JSON, the data model and the recorded
 * materialization details into one model. It then feeds that model to the Cases null-key cleanup
 * step and checks the SQL the step sends. The shared Process sits both in the app and in the data
 * model, and App() builds a new app on each call so every use gets its own copy. A second test
 * shows that a rule set naming no table is refused while the model is built.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Common;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Model.Permissions;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

namespace UiPath.ProcessMining.Core.Tests;

/// <summary>
/// The provider builds the app model that the materialization steps read from the app's JSON, its
/// data model and what the materialization recorded.
/// </summary>
public class AppModelProviderServiceTests
{
    /// <summary>
    /// Object table Cases with no events; it is listed both in the app and in Details.DataModel.
    /// </summary>
    private static readonly ProcessV2Dto Process = new(new ProcessId("p"), "P", MinerType.DirectlyFollows,
        new ProcessV2ObjectDto("Cases", new ColumnId("Name")), []);

    /// <summary>Cases with its key, a recorded and an unrecorded column; Old has left the data model.</summary>
    private static AppModelDto App() => new()
    {
        Data = new AppData
        {
            Processes = [Process],
            Tables =
            [
                new TableDto("Cases", "Cases", [new IdFieldDto(new ColumnId("Case_ID"), new FieldId("CaseId")),
                    new ColumnFieldDto(new ColumnId("Name"), DataKind.Nominal, new FieldId("Name")),
                    new ColumnFieldDto(new ColumnId("Region"), DataKind.Nominal, new FieldId("Region"))]),
                new TableDto("Old", "Old", [new ColumnFieldDto(new ColumnId("Total"), DataKind.Numeric, new FieldId("Amount"))]),
            ],
        },
    };

    /// <summary>The warehouse now holds the id Amount as a column of Cases.</summary>
    private static readonly MaterializationDetailsDto Details = new(
        TableFqns: new Dictionary<string, string> { ["Cases"] = "src_Cases" },
        ExistingFields: new HashSet<string> { "Cases.Case_ID", "Cases.Name" },
        DatabaseColumns: new Dictionary<string, IReadOnlyCollection<DatabaseColumnDto>>
        {
            ["Cases"] = [new(new ColumnId("Case_ID"), new FieldId("CaseId"), ColumnDataType.Text),
                new(new ColumnId("Name"), new FieldId("Name"), ColumnDataType.Text),
                new(new ColumnId("Total"), new FieldId("Amount"), ColumnDataType.Number)],
        },
        DataModel: new DataModelDto([new DataModelTableDto("Cases", [], new ColumnId("Case_ID"))], [Process]));

    /// <summary>
    /// All four dependencies are null, so FromDto and the step below must build the model without
    /// touching them, or they fail with a NullReferenceException.
    /// </summary>
    private static readonly AppModelProviderService Provider = new(null!, null!, null!, null!);

    [Fact]
    public async Task StepsReadTablesAndFieldsAsTheMaterializationRecordedThem()
    {
        // Name goes in the first list, which the assertions below show as restricted; the rule
        // sets are empty, and Details supplies the recorded tables and columns.
        var model = Provider.FromDto(App(), new AppModelDetails([new FieldId("Name")], new(), Details, null), true);

        var cases = model.Tables["Cases"];
        // The Fqn comes from Details.TableFqns, mapping Cases to src_Cases; Old is flagged because
        // Details.DataModel lists only Cases.
        Assert.Equal(("src_Cases", false, true), (cases.Fqn, cases.IsDeletedFromDataModel, model.Tables["Old"].IsDeletedFromDataModel));
        // The key counts as user configured because the data model names Case_ID as the key of
        // Cases, and its Text type is read from the recorded DatabaseColumns.
        Assert.Equal((true, ColumnDataType.Text), (cases.PrimaryKey!.IsUserConfiguredPrimaryKey, cases.PrimaryKey.DatabaseType));
        // Existence follows ExistingFields: Cases.Name is recorded there and Cases.Region is not.
        Assert.Equal((true, true), (cases.Fields[new FieldId("Name")].Exists, cases.Fields[new FieldId("Name")].IsRestricted));
        Assert.False(cases.Fields[new FieldId("Region")].Exists);
        // Amount is absent from the model's field index, although the warehouse lists it under
        // Cases as column Total and the app defines it on Old.
        Assert.False(model.Fields.ContainsKey(new FieldId("Amount")));
        var events = model.Processes[0].EventLog.EventLogTable;
        // Each process gets its own event log table, named by MultiProcessTables from the process
        // id.
        Assert.Equal((true, new MultiProcessTables(Process.Id).EventLogTableFqn), (events.IsEventLogTable, events.Fqn));

        // The warehouse answers the step's first query with 2, which the step reads as the count
        // of null keys.
        var warehouse = new QueryServicesMaterializationStepTests.Warehouse(new[] { 2L });
        var step = new CleanupCasesNullValuesMaterializationStepService(warehouse, Provider, null!);
        var details = await step.Execute(new MaterializationContext(MaterializeMode.Full, App(), Details, null!, "dbt"), default);

        // Once the step has run, later steps read Cases from the cleaned view instead of
        // src_Cases.
        Assert.Equal("__qm_cleanedup_Cases", details.TableFqns["Cases"]);
        // The first statement counts rows whose Case_ID is null. The view keeps only the recorded
        // columns, which leaves Region out, and it drops the rows with a null key.
        Assert.Equal(["SELECT\nCOUNT_BIG(*) AS \"nulls\"\nFROM \"src_Cases\"\nWHERE \"src_Cases\".\"Case_ID\" IS NULL",
            "CREATE OR ALTER VIEW \"__qm_cleanedup_Cases\" AS\nSELECT\n\"src_Cases\".\"Case_ID\",\n\"src_Cases\".\"Name\"\nFROM \"src_Cases\"\n"
            + "WHERE NOT(\"src_Cases\".\"Case_ID\" IS NULL)"], warehouse.Sql);
    }

    /// <summary>
    /// A SetOfRulesSpecDto with no rules filters no table, so FromDto throws instead of returning a
    /// model.
    /// </summary>
    [Fact]
    public void RulesThatFilterNoSingleTableAreRefused() =>
        Assert.Throws<BadAppRulesException>(() =>
            Provider.FromDto(App(), new AppModelDetails([], new([new SetOfRulesSpecDto([])]), Details, null), true));
}
