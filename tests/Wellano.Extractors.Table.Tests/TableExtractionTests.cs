/*
 * Exercises the table extraction definition: JSON read and write round trips, and deep copies that
 * keep object links such as fields pointing at their table and self-joins. It also covers building
 * a where clause from typed blocks with validation, script expansion in a free where clause, and a
 * run against a fake connection that answers RFC_READ_TABLE. The shared Json selects two of three
 * fields and holds a where sequence with an embedded quote and a grouped IN. Each test parses it
 * afresh, so changes made in one test do not reach the others.
 */
using System.Text;
using ERPConnect;
using Wellano.Extractors.Common;
using Wellano.Extractors.Common.TestDoubles;
using Wellano.Json;

namespace Wellano.Extractors.Table.Tests;

public class TableExtractionTests
{
    private const string Json = """
        { "functionName": "RFC_READ_TABLE", "rowLimit": 10,
          "tables": [ { "name": "T001", "description": "Company codes", "isView": false, "fields": [
            { "name": "BUKRS", "abapType": "Char", "length": 4, "isPrimaryKey": true, "isSelected": true },
            { "name": "BUTXT", "abapType": "Char", "length": 25, "isSelected": true },
            { "name": "ORT01", "abapType": "Char", "length": 25 } ] } ],
          "whereSequence": [ ["ColumnName", "T001~BUKRS"], ["Operator", "Equal"], ["Literal", "String", "O'K"],
            ["BoolOperator", "Or"], ["Group", ["ColumnName", "T001~BUTXT"], ["Operator", "In"], ["FreeSql", "('A','B')"] ] ] }
        """;

    [Fact]
    public void DefinitionReadFromJsonIsWrittenBackUnchanged()
    {
        var definition = JsonReader.FromJson<TableExtractionDefinition>(Json);

        Assert.Equal("T001", definition.TechnicalName);
        // Only fields flagged isSelected are returned; ORT01 has no flag and is left out.
        Assert.Equal(["BUKRS", "BUTXT"], definition.GetSelectedFields().Select(f => f.Name));
        // Reading links each field back to the very table object that owns it.
        Assert.Same(definition.Tables[0], definition.Tables[0].Fields[0].Table);
        var json = JsonWriter.ToJson(definition);
        // The check compares written text rather than objects: a write, read, write cycle and a
        // deep copy must both produce identical JSON.
        Assert.Equal(json, JsonWriter.ToJson(JsonReader.FromJson<TableExtractionDefinition>(json)));
        Assert.Equal(json, JsonWriter.ToJson(definition.CopyDeep()));
    }

    [Fact]
    public void ASelfJoinIsReadBackAndCopiedAsASelfJoin()
    {
        // The join names only a left table, and the right table resolves to the same T001, which
        // makes it a self-join.
        var definition = JsonReader.FromJson<TableExtractionDefinition>("""
            { "tables": [ { "name": "T001", "fields": [ { "name": "BUKRS", "abapType": "Char", "length": 4 }, { "name": "RCOMP", "abapType": "Char", "length": 6 } ] } ],
              "joins": [ { "joinOperator": "Outer", "leftTableName": "T001", "fieldMappings": [ { "leftFieldName": "BUKRS", "rightFieldName": "RCOMP" } ] } ] }
            """);

        Assert.Same(definition.Tables[0], definition.Joins[0].RightTable);
        var copy = definition.CopyDeep();
        // The copy's join must point at the copy's table and at the copied RCOMP field, not at the
        // original objects.
        Assert.Same(copy.Tables[0], copy.Joins[0].RightTable);
        Assert.Same(copy.Tables[0].Fields["RCOMP"], copy.Joins[0].FieldMappings[0].RightField);
        Assert.Equal(JsonWriter.ToJson(definition), JsonWriter.ToJson(copy));
    }

    [Fact]
    public void WhereBlocksRenderValidateAndRejectBadSequences()
    {
        var blocks = JsonReader.FromJson<TableExtractionDefinition>(Json).WhereBlocks;

        // The inner quote of O'K is doubled, Equal renders as EQ, Or as OR, and the group becomes
        // parentheses.
        Assert.Equal("T001~BUKRS EQ 'O''K' OR ( T001~BUTXT IN ('A','B') )", blocks.ToWhereClause());
        Assert.True(blocks.TryValidate(out _));

        // Without the leading column the sequence starts with an operator, so validation fails at
        // block 1, counting from one.
        blocks.RemoveAt(0);
        Assert.False(blocks.TryValidate(out var error));
        Assert.Equal(1, error.BlockNumber);
        blocks.Insert(0, new ColumnBlock(new TableField(new Table("T001"), "BUKRS")));
        // After the column is put back, removing index 2 drops the literal and leaves column,
        // operator and bool operator, so the error moves to block 3.
        blocks.RemoveAt(2);
        Assert.False(blocks.TryValidate(out error));
        Assert.Equal(3, error.BlockNumber);
    }

    [Fact]
    public void ScriptsInTheWhereClauseAreEvaluated()
    {
        var definition = new TableExtractionDefinition { WhereClause = "GJAHR = '#{ 2000 + 24 }#'" };

        // The first call replaces the #{ }# script with its result, 2000 + 24 giving 2024, and
        // returns true; the second call finds no script and returns false.
        Assert.True(definition.TryEvaluateScript());
        Assert.Equal("GJAHR = '2024'", definition.WhereClause);
        Assert.False(definition.TryEvaluateScript());
    }

    [Fact]
    public void RfcReadTableRowsBecomeResultTables()
    {
        var definition = JsonReader.FromJson<TableExtractionDefinition>(Json);
        // The blocks are cleared so that the free WhereClause is used instead.
        definition.WhereBlocks.Clear();
        definition.WhereClause = "BUTXT = '" + new string('x', 80) + "'";
        var connection = new FakeR3Connection();
        string[] options = [];
        connection.Handlers.Add(function =>
        {
            // The handler checks the table name passed to the function and keeps the OPTIONS rows
            // for the assertion below.
            Assert.Equal("T001", function.Exports["QUERY_TABLE"].ParamValue);
            options = function.Tables["OPTIONS"].Rows.Select(r => (string)r["TEXT"]).ToArray();
            foreach (var row in new[] { "1000Hamburg", "2000Berlin" })
                function.Tables["DATA"].AddRow()["WA"] = Encoding.Unicode.GetBytes(row.PadRight(29));
        });
        var results = new List<(object, object)>();

        // The callback gets each result table and reads columns 0 and 1 of every row by moving
        // SelectedRowIndex.
        definition.NewExtractor(connection).Run(table =>
        {
            for (var i = 0; i < table.RowsCount; i++)
            {
                table.SelectedRowIndex = i;
                results.Add((table.GetValue(0), table.GetValue(1)));
            }
        }, null);

        // The clause is split at the space into "BUTXT =" and the quoted literal; the 82-character
        // literal (quote, 80 x, quote) is cut into rows of 72 and 10 characters.
        Assert.Equal(["BUTXT =", "'" + new string('x', 71), new string('x', 9) + "'"], options);
        // Cells are cut at the field lengths and come back without the padding.
        Assert.Equal([("1000", "Hamburg"), ("2000", "Berlin")], results);
    }
}
