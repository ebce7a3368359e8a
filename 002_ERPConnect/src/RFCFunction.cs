using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace ERPConnect
{
    /// <summary>
    /// A remote-enabled function module: its exports (sent), imports (received), changing
    /// parameters and tables. Execute runs it through the connection.
    /// </summary>
    public class RFCFunction
    {
        private bool executing;

        public RFCFunction(string name)
        {
            Name = name;
        }

        public RFCFunction(IR3Connection connection, string name)
            : this(name)
        {
            Connection = connection;
        }

        public string Name { get; }

        public IR3Connection Connection { get; set; }

        public RFCParameterCollection Exports { get; } = new();

        public RFCParameterCollection Imports { get; } = new();

        public RFCParameterCollection Changing { get; } = new();

        public RFCTableCollection Tables { get; } = new();

        /// <summary>
        /// Functions the called module may call back into while it runs.
        /// </summary>
        public List<RFCCallbackFunction> CallbackFunctions { get; } = new();

        /// <summary>
        /// Runs the function through its connection. A connection that hands the call back to the
        /// function (as test doubles do) makes this throw instead of recursing.
        /// </summary>
        /// <exception cref="ERPException">No connection is assigned, or the connection cannot run the call.</exception>
        public virtual void Execute()
        {
            if (Connection == null)
            {
                throw new ERPException(Messages.NoConnectionAssigned);
            }

            if (executing)
            {
                throw new ERPException(string.Format(Messages.Type_0_notsupportedinthiscontext, Connection.GetType().Name));
            }

            executing = true;
            try
            {
                Connection.Execute(this);
            }
            finally
            {
                executing = false;
            }
        }

        /// <summary>
        /// Reads the interface of the function module (parameters and their structures) from the
        /// system's data dictionary.
        /// </summary>
        protected internal void RetrieveMetadata()
        {
            var function = new RFCFunction(Connection, "RFC_GET_FUNCTION_INTERFACE");
            function.Exports.Add("FUNCNAME", RFCTYPE.CHAR, 30 * CharSize);
            var columns = new RFCTableColumnCollection();
            columns.Add("PARAMCLASS", CharSize, RFCTYPE.CHAR);
            columns.Add("PARAMETER", 30 * CharSize, RFCTYPE.CHAR);
            columns.Add("TABNAME", 30 * CharSize, RFCTYPE.CHAR);
            columns.Add("FIELDNAME", 30 * CharSize, RFCTYPE.CHAR);
            columns.Add("EXID", CharSize, RFCTYPE.CHAR);
            columns.Add("POSITION", 4, RFCTYPE.INT);
            columns.Add("OFFSET", 4, RFCTYPE.INT);
            columns.Add("INTLENGTH", 4, RFCTYPE.INT);
            columns.Add("DECIMALS", 4, RFCTYPE.INT);
            function.Tables.Add("PARAMS", columns);
            function.Exports["FUNCNAME"].ParamValue = Name;
            Connection.Execute(function);

            foreach (var row in function.Tables["PARAMS"])
            {
                string parameterClass = ((string)row["PARAMCLASS"]).Trim();
                string name = ((string)row["PARAMETER"]).Trim();
                string structureName = ((string)row["TABNAME"]).Trim();
                string fieldName = ((string)row["FIELDNAME"]).Trim();
                var type = FromExid(((string)row["EXID"]).Trim());
                int length = (int)row["INTLENGTH"];
                int decimals = (int)row["DECIMALS"];

                if (parameterClass == "T")
                {
                    Tables.Add(name, ReadStructure(structureName));
                    continue;
                }

                var parameters = parameterClass switch
                {
                    "I" => Exports,
                    "E" => Imports,
                    "C" => Changing,
                    _ => null,
                };
                if (parameters == null)
                {
                    continue;
                }

                if (type == RFCTYPE.STRUCTURE && fieldName.Length == 0)
                {
                    parameters.Add(name, ReadStructure(structureName));
                }
                else if (type == RFCTYPE.TABLE)
                {
                    var tableColumns = ReadStructure(structureName);
                    parameters.Add(name, type, tableColumns.RowLength, 0, new RFCTable(name, tableColumns));
                }
                else
                {
                    parameters.Add(name, type, length, decimals);
                }
            }
        }

        private int CharSize => Connection.IsUnicode ? 2 : 1;

        private RFCTableColumnCollection ReadStructure(string structureName)
        {
            var nameTab = new RfcGetNameTabWrapper(Connection) { TableName = structureName };
            nameTab.Execute();
            var columns = new RFCTableColumnCollection { ABAPStructureName = structureName };
            foreach (var field in nameTab.NameTab)
            {
                columns.Add(new RFCTableColumn(field.FieldName, field.Length, field.Decimals, FromExid(field.ExId.ToString()))
                {
                    Offset = field.Offset,
                });
            }

            columns.RowLength = nameTab.Header.TabLength;
            return columns;
        }

        /// <summary>
        /// Maps an ABAP type id (EXID) to its RFC type.
        /// </summary>
        /// <exception cref="ERPException">The id has no RFC type.</exception>
        internal static RFCTYPE FromExid(string exid) => exid switch
        {
            "C" => RFCTYPE.CHAR,
            "D" => RFCTYPE.DATE,
            "T" => RFCTYPE.TIME,
            "N" => RFCTYPE.NUM,
            "P" => RFCTYPE.BCD,
            "X" => RFCTYPE.BYTE,
            "I" => RFCTYPE.INT,
            "b" => RFCTYPE.INT1,
            "s" => RFCTYPE.INT2,
            "8" => RFCTYPE.INT8,
            "F" => RFCTYPE.FLOAT,
            "a" => RFCTYPE.DECF16,
            "e" => RFCTYPE.DECF34,
            "g" => RFCTYPE.STRING,
            "y" => RFCTYPE.XSTRING,
            "p" => RFCTYPE.UTCLONG,
            "u" or "v" => RFCTYPE.STRUCTURE,
            "h" => RFCTYPE.TABLE,
            _ => throw new ERPException(string.Format(Messages.Cannotconvert_0_toaninternalRFCtype, exid)),
        };

        /// <summary>
        /// Loads a recorded call: every parameter and table in the file is set on this function,
        /// added when the function lacks it. Tables are replaced row for row.
        /// </summary>
        /// <remarks>
        /// The file holds one RFCFunction element with Exports, Imports, Changings and Tables
        /// children. A parameter is a Parameter element (Name, Type, Length, Decimals) whose text
        /// is its value; a structure or table parameter holds Columns and Row elements instead. A
        /// table is a Table element (Name) with Columns and Row elements. A Column has Name, Type,
        /// Length, Decimals and Offset; a Row holds one Field element (Name) per value. Raw bytes
        /// are written as hex.
        /// </remarks>
        /// <exception cref="ERPException">The file lacks one of the nodes.</exception>
        public void LoadFromXML(string path)
        {
            var root = XDocument.Load(path).Root;
            if (root == null || root.Name.LocalName != "RFCFunction")
            {
                throw new ERPException(Messages.NoRfcFunctionnodefound);
            }

            LoadParameters(root.Element("Exports") ?? throw new ERPException(Messages.NoExportsnodefound), Exports);
            LoadParameters(root.Element("Imports") ?? throw new ERPException(Messages.NoImportsnodefound), Imports);
            LoadParameters(root.Element("Changings") ?? throw new ERPException(Messages.NoChangingsnodefound), Changing);

            foreach (var node in (root.Element("Tables") ?? throw new ERPException(Messages.NoTablesnodefound)).Elements("Table"))
            {
                string name = (string)node.Attribute("Name")!;
                var table = Tables.Contains(name) ? Tables[name] : Tables.Add(name, LoadColumns(node));
                LoadRows(node, table);
            }
        }

        private static void LoadParameters(XElement section, RFCParameterCollection parameters)
        {
            foreach (var node in section.Elements("Parameter"))
            {
                string name = (string)node.Attribute("Name")!;
                var type = Enum.Parse<RFCTYPE>((string)node.Attribute("Type")!, true);
                if (!parameters.Contains(name))
                {
                    int length = (int?)node.Attribute("Length") ?? RFCParameter.GetLength(type);
                    int decimals = (int?)node.Attribute("Decimals") ?? 0;
                    object value = type switch
                    {
                        RFCTYPE.STRUCTURE => new RFCStructure(LoadColumns(node)),
                        RFCTYPE.TABLE => new RFCTable(name, LoadColumns(node)),
                        _ => null!,
                    };
                    parameters.Add(name, type, length, decimals, value);
                }

                var parameter = parameters[name];
                switch (parameter.ParamValue)
                {
                    case RFCStructure structure:
                        LoadFields(node.Element("Row"), structure);
                        break;
                    case RFCTable table:
                        LoadRows(node, table);
                        break;
                    default:
                        parameter.ParamValue = node.Value;
                        break;
                }
            }
        }

        private static RFCTableColumnCollection LoadColumns(XElement node)
        {
            var columns = new RFCTableColumnCollection();
            foreach (var column in node.Element("Columns")?.Elements("Column") ?? Enumerable.Empty<XElement>())
            {
                columns.Add(new RFCTableColumn(
                    (string)column.Attribute("Name")!,
                    (int?)column.Attribute("Length") ?? 0,
                    (int?)column.Attribute("Decimals") ?? 0,
                    Enum.Parse<RFCTYPE>((string)column.Attribute("Type")!, true))
                {
                    Offset = (int?)column.Attribute("Offset") ?? 0,
                });
            }

            return columns;
        }

        private static void LoadRows(XElement node, RFCTable table)
        {
            table.Clear();
            foreach (var row in node.Elements("Row"))
            {
                LoadFields(row, table.AddRow());
            }
        }

        private static void LoadFields(XElement? row, RFCStructure structure)
        {
            foreach (var field in row?.Elements("Field") ?? Enumerable.Empty<XElement>())
            {
                structure[(string)field.Attribute("Name")!] = field.Value;
            }
        }

        public override string ToString() => Name;
    }
}
