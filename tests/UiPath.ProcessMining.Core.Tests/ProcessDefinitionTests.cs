/*
 * Sets up a cases table and an events table named through MultiProcessTables for process "p". It
 * then converts the process DTO against the app's resolver and checks the case table, event log
 * table, case reference and added activity field that the process ends up using.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Model.Queries;

namespace UiPath.ProcessMining.Core.Tests;

/// <summary>
/// A process of the second app format loads onto its object table and its own event log table,
/// whose standard columns are added to it.
/// </summary>
public class ProcessDefinitionTests
{
    [Fact]
    public void ProcessV2LoadsCasesAndEventLogOntoItsTables()
    {
        var app = new AppModel();
        var cases = new Table("Cases", "Cases", false);
        cases.AddField(new IdField(new IdFieldDto(new ColumnId("Case_ID"), new FieldId("CaseId")), true, ColumnDataType.Number, false, false, cases));
        cases.AddField(new ColumnField(new ColumnFieldDto(new ColumnId("Name"), DataKind.Nominal, new FieldId("Name")), true, ColumnDataType.Text, false, false, cases));
        // The events table takes the event log table name this helper derives for process "p", and
        // that name is how the converted process ends up pointing at it.
        var tables = new MultiProcessTables(new ProcessId("p"));
        var events = new Table(tables.EventLogTableName, "Events", false);
        events.AddField(new IdField(new IdFieldDto(new ColumnId("Event_ID"), new FieldId("EventId")), true, ColumnDataType.Number, false, false, events));
        // This reference from the events' Case_ID column to the CaseId field is what the process
        // resolves as its event case id.
        events.AddField(new ReferenceField(new ReferenceFieldDto(new FieldId("CaseId"), new ColumnId("Case_ID"), new FieldId("EventCase")), true, ColumnDataType.Number, false, events, app.Resolver));
        app.AddTable(cases).AddTable(events);

        // The object DTO names Cases as the case table and its Name column as the display case id,
        // with an empty list for the remaining part.
        var process = new ProcessV2Dto(new ProcessId("p"), "P", MinerType.DirectlyFollows,
            new ProcessV2ObjectDto("Cases", new ColumnId("Name")), []).FromDto(app.Resolver, internalFieldsOptional: true);

        Assert.Equal(cases, process.Cases.CaseTable);
        Assert.Equal(new FieldId("Name"), process.Cases.DisplayCaseId.Id);
        Assert.Equal(events, process.EventLog.EventLogTable);
        Assert.Equal(new FieldId("EventCase"), process.EventLog.CaseId.Id);
        // The events table has no activity column of its own. Conversion adds a field whose id is
        // built from the event log table name, and the asserts show it is the same instance now
        // held in the table's fields.
        Assert.Equal(new FieldId($"PF{tables.EventLogTableName}_Activity"), process.EventLog.Activity.Id);
        Assert.Same(process.EventLog.Activity, events.Fields[process.EventLog.Activity.Id]);
    }
}
