/*
 * Checks the RFC data classes without a SAP system. Table rows convert values to their column
 * types. Structure parameters hold one row. A recorded call can be loaded from XML. ReadTable
 * splits result rows by field layout. Opening without a licence is refused. ReplayConnection
 * stands in for a live connection: Execute records what ReadTable sends and then fills the
 * function from a recorded reply file.
 */
using ERPConnect;
using ERPConnect.Utils;

namespace ERPConnect.Tests;

public class RfcDataTests
{
    [Fact]
    public void TableRowsKeepTypedValues()
    {
        // Columns get offsets in the order they are added: NAME takes bytes 0–19, COUNT starts at
        // 20, so a row is 20 + 4 = 24 bytes long.
        var columns = new RFCTableColumnCollection
        {
            { "NAME", 20, RFCTYPE.CHAR },
            { "COUNT", 4, RFCTYPE.INT },
        };
        var table = new RFCTable("T", columns);
        var row = table.AddRow();
        // Column lookup ignores case. A char written to a CHAR column reads back as the string
        // "A".
        row["name"] = 'A';
        // The string is converted to an int when stored in the INT column; the clone below still
        // holds 12 as a number.
        row["COUNT"] = "12";

        Assert.Equal(24, columns.RowLength);
        Assert.Equal(20, columns["COUNT"].Offset);
        Assert.Equal("A", table[0]["NAME"]);
        Assert.Equal(12, table.Clone().Rows[0][1]);
        // Text that is not a number is refused for an INT column with ERPException, not
        // FormatException.
        Assert.Throws<ERPException>(() => row["COUNT"] = "twelve");
        Assert.Throws<KeyNotFoundException>(() => row["MISSING"]);
    }

    [Fact]
    public void StructureParameterHoldsARow()
    {
        var function = new RFCFunction("F");
        // Adding a parameter with a column collection makes it a structure whose ParamValue is an
        // RFCStructure.
        function.Imports.Add("RETURN", new RFCTableColumnCollection { { "TYPE", 1, RFCTYPE.CHAR }, { "NUMBER", 3, RFCTYPE.NUM } });
        var structure = (RFCStructure)function.Imports["return"].ParamValue;
        // An int written to a NUM column is stored as text, as the assertion below shows.
        structure["NUMBER"] = 5;

        Assert.Equal("5", ((RFCStructure)function.Imports["RETURN"].ParamValue)["NUMBER"]);
        // The parameter length is the sum of its column lengths, 1 + 3.
        Assert.Equal(4, function.Imports["RETURN"].Length);
    }

    [Fact]
    public void LoadFromXmlReplaysARecordedCall()
    {
        var function = new RFCFunction("RFC_READ_TABLE");
        function.Tables.Add("DATA", new RFCTableColumnCollection { { "WA", 1024, RFCTYPE.CHAR } }).AddRow();
        // Loading fills exports and tables that were never declared on the function, such as
        // QUERY_TABLE and FIELDS.
        function.LoadFromXML(Path.Combine(AppContext.BaseDirectory, "Data", "RFC_READ_TABLE_cr.xml"));

        Assert.Equal("T000", function.Exports["QUERY_TABLE"].ParamValue);
        Assert.Equal(2, function.Tables["DATA"].RowCount);
        Assert.Equal("000003", function.Tables["FIELDS"][1]["OFFSET"]);
    }

    [Fact]
    public void ReadTableSplitsRowsByFieldLayout()
    {
        var connection = new ReplayConnection(Path.Combine(AppContext.BaseDirectory, "Data", "RFC_READ_TABLE_cr.xml"));
        var read = new ReadTable(connection) { TableName = "T000" };
        read.AddField("MANDT");
        read.AddField("MTEXT");
        // Run sends the function through the connection's Execute, which answers from the recorded
        // file.
        read.Run();

        Assert.Equal("T000", connection.Sent!.Exports["QUERY_TABLE"].ParamValue);
        // Each AddField call adds one row to FIELDS, so two fields give two rows.
        Assert.Equal(2, connection.Sent.Tables["FIELDS"].RowCount);
        Assert.Equal("800", read.Result.Rows[1]["MANDT"]);
        Assert.Equal("Demo client", read.Result.Rows[1]["MTEXT"]);
    }

    [Fact]
    public void OpenRefusesWithoutLicence()
    {
        using var connection = new R3Connection { Host = "localhost", Client = "800", UserName = "u", Password = "p" };
        var error = Assert.Throws<ERPException>(connection.Open);
        // The refusal happens before any connect attempt; the connection stays closed.
        Assert.Contains("license", error.Message);
        Assert.False(connection.IsOpen);
    }

    /// <summary>
    /// The connection properties are fixed so ReadTable sees a Unicode connection using
    /// RFC_READ_TABLE.
    /// </summary>
    private sealed class ReplayConnection(string reply) : IR3Connection
    {
        public RFCFunction? Sent { get; private set; }
        public bool IsOpen => true;
        public string Language => "EN";
        public ClientProtocol Protocol => ClientProtocol.RFC;
        public bool IsUnicode => true;
        public string PartnerRelease => "750";
        public string ReadTableFunctionName { get; set; } = "RFC_READ_TABLE";
        public SAPEncodingInfo SAPEncodingInfo => SAPEncodingInfo.UTF16LittleEndian;
        public string Codepage => "4103";
        public SNCSettings SNCSettings { get; set; } = new();
        public string LogDir { get; set; } = string.Empty;
        public bool Logging { get; set; }
        public void Open() { }
        public void Close() { }
        public void Dispose() { }
        /// <summary>
        /// Functions created here carry this connection, so ReadTable's calls reach Execute below.
        /// </summary>
        public RFCFunction CreateFunction(string name) => new(this, name);

        public void Execute(RFCFunction function)
        {
            // The request parameters are captured before LoadFromXML overwrites the function with
            // the recorded reply.
            Sent = new RFCFunction(function.Name);
            Sent.Exports.Add(function.Exports["QUERY_TABLE"].Clone());
            Sent.Tables.Add(function.Tables["FIELDS"].Clone());
            function.LoadFromXML(reply);
        }
    }
}
