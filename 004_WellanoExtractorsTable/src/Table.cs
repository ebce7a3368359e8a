/*
 * Holds a dictionary table or view with its description, fields and view parameters. These are
 * filled from the system by RetrieveAllFields, Search and RetrieveIndicesForFields, or read from
 * JSON and written back. Merge combines a stored definition with a freshly retrieved one: this
 * table's field selections survive, while the retrieved metadata and field order win. Each
 * TableField refers back to its table, and every field is created with, or reset to, its owning
 * table, including in copies. The retrieval methods call the system at once, and their failures
 * propagate to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ERPConnect;
using Wellano.Common;
using Wellano.Extractors.Common;
using Wellano.Json;

namespace Wellano.Extractors.Table
{
    /// <summary>
    /// A table or view of the SAP dictionary with its fields, as a table extraction selects and
    /// stores it.
    /// </summary>
    public sealed class Table : JsonSerializableObject, IHasName, IDeepCopyable
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public bool IsView { get; set; }

        public NamedList<TableField> Fields { get; set; } = new NamedList<TableField>();

        public IList<ViewParameter> ViewParameters { get; set; } = new List<ViewParameter>();

        public Table()
        {
        }

        public Table(string name)
        {
            Name = name;
        }

        /// <summary>
        /// A table with the named fields selected; null names leave the fields to be loaded from
        /// the system.
        /// </summary>
        public static Table New(string name, IEnumerable<string> fieldNames)
        {
            var table = new Table(name);
            // Null field names count as an empty list, and every named field starts selected.
            foreach (var fieldName in fieldNames ?? [])
                table.Fields.Add(new TableField(table, fieldName) { IsSelected = true });
            return table;
        }

        public IEnumerable<TableField> GetSelectedFields() => Fields.Where(f => f.IsSelected);

        public TableField GetOrAddField(string name)
        {
            // An existing field is returned as it is, so its selection is unchanged.
            if (Fields.TryGetValue(name, out var field))
                return field;
            field = new TableField(this, name);
            Fields.Add(field);
            return field;
        }

        /// <summary>
        /// Takes the system's metadata from the other table and keeps this table's selections.
        /// Fields the other table lacks are dropped, new ones are added in its order.
        /// </summary>
        public void Merge(Table other)
        {
            // A null other table leaves this table untouched.
            if (other == null)
                return;
            Description = other.Description;
            IsView = other.IsView;
            var fields = new NamedList<TableField>();
            foreach (var theirs in other.Fields)
            {
                if (Fields.TryGetValue(theirs.Name, out var mine))
                {
                    // IsSelected is saved and restored around the field's own Merge, so the merged
                    // field keeps this table's selection whatever the other field carries.
                    var selected = mine.IsSelected;
                    mine.Merge(theirs);
                    mine.IsSelected = selected;
                    fields.Add(mine);
                }
                else
                {
                    // The taken-over field object is now listed in both tables but points at this
                    // one.
                    theirs.Table = this;
                    fields.Add(theirs);
                }
            }
            // For example, with this table's fields A (selected) and B, and the other's B and C,
            // the result is B, keeping this table's selection, then C as the other table has it. A
            // is dropped.
            Fields = fields;
            var parameters = new List<ViewParameter>();
            foreach (var theirs in other.ViewParameters)
            {
                // View parameters match by exact, case-sensitive name. Unmatched ones from the
                // other table are taken over, and ones it lacks are dropped.
                var mine = ViewParameters.FirstOrDefault(p => p.Name == theirs.Name);
                mine?.Merge(theirs);
                parameters.Add(mine ?? theirs);
            }
            ViewParameters = parameters;
        }

        /// <summary>
        /// Loads description, kind and fields from the dictionary (DDIF_FIELDINFO_GET). Fields whose
        /// type has no column length are left out unless includeAmbiguous is set; andDataRows
        /// selects every field for reading the table's rows.
        /// </summary>
        public void RetrieveAllFields(IR3Connection connection, bool includeAmbiguous = true, bool andDataRows = false)
        {
            var function = connection.CreateFunction("DDIF_FIELDINFO_GET");
            function.Exports["TABNAME"].ParamValue = Name;
            function.Exports["LANGU"].ParamValue = connection.Language;
            function.Execute();
            var header = (RFCStructure)function.Imports["DDOBJ_HEADER"].ParamValue;
            Description = (string)header["DDTEXT"];
            // TABCLASS is trimmed before the exact comparison with "VIEW".
            IsView = "VIEW".Equals(((string)header["TABCLASS"]).Trim());
            Fields = new NamedList<TableField>();
            foreach (RFCStructure dfies in function.Tables["DFIES_TAB"].Rows)
            {
                // A null result is replaced by a bare field with only the name when
                // includeAmbiguous is set; otherwise the row is skipped. Repeated names are
                // skipped, so the first row wins.
                var field = TableField.NewFromDfies(this, dfies, connection.IsUnicode);
                if (field == null && includeAmbiguous)
                    field = new TableField(this, (string)dfies["FIELDNAME"]);
                if (field == null || Fields.TryGetValue(field.Name, out _))
                    continue;
                // Every kept field gets the same selection: all selected when andDataRows is set,
                // none otherwise.
                field.IsSelected = andDataRows;
                Fields.Add(field);
            }
        }

        /// <summary>
        /// Marks fields that lead a secondary index of the table, read from DD17S.
        /// </summary>
        public void RetrieveIndicesForFields(IR3Connection connection)
        {
            // Doubling each apostrophe keeps a name that contains one inside the quoted literal of
            // the where clause.
            var name = Name.Replace("'", "''");
            var indices = QuickReadTable.Read(connection, null, "DD17S", ["FIELDNAME", "POSITION"],
                $"SQLTAB = '{name}' AND AS4LOCAL = 'A'", 0);
            // Rows are visited by setting SelectedRowIndex before each GetValue. DD17S field names
            // not found among Fields are ignored.
            for (var i = 0; i < indices.RowsCount; i++)
            {
                indices.SelectedRowIndex = i;
                if (Fields.TryGetValue(((string)indices.GetValue("FIELDNAME")).Trim(), out var field))
                    field.IndexDirection = IndexDirection.Ascending;
            }
        }

        /// <summary>
        /// Finds active tables and views whose name and description match the patterns (SQL LIKE,
        /// '*' as wildcard), at most maxRows of them.
        /// </summary>
        public static IList<Table> Search(IR3Connection connection, string namePattern, string descriptionPattern, int maxRows)
        {
            // An empty pattern matches everything. For example, "mara*" becomes "MARA%", and
            // apostrophes are doubled to stay inside the literal.
            static string Like(string pattern) => (string.IsNullOrEmpty(pattern) ? "*" : pattern)
                .Replace('*', '%').Replace("'", "''").ToUpperInvariant();
            var where = $"TABNAME LIKE '{Like(namePattern)}' AND DDLANGUAGE = '{connection.Language}'";
            if (!string.IsNullOrEmpty(descriptionPattern))
                where += $" AND DDTEXT LIKE '{Like(descriptionPattern)}'";
            var found = QuickReadTable.Read(connection, null, "DD02T", ["TABNAME", "DDTEXT"], where, maxRows);
            var tables = new List<Table>(found.RowsCount);
            for (var i = 0; i < found.RowsCount; i++)
            {
                found.SelectedRowIndex = i;
                // TABNAME is trimmed, but the description is stored as read.
                tables.Add(new Table(((string)found.GetValue("TABNAME")).Trim()) { Description = (string)found.GetValue("DDTEXT") });
            }
            return tables;
        }

        public object ObjectCopyDeep()
        {
            var copy = new Table(Name) { Description = Description, IsView = IsView, ViewParameters = ViewParameters.CopyDeep() };
            foreach (var field in Fields)
            {
                var fieldCopy = field.CopyDeep();
                // The copied field is pointed at the copy so that it no longer refers to the
                // source table.
                fieldCopy.Table = copy;
                copy.Fields.Add(fieldCopy);
            }
            return copy;
        }

        public override void ReadJsonProperty(JsonReader reader, string member)
        {
            switch (member)
            {
                case "name":
                    Name = reader.ReadString();
                    break;
                case "description":
                    Description = reader.ReadString();
                    break;
                case "isView":
                    IsView = reader.ReadBoolean();
                    break;
                case "fields":
                    // Reading fields replaces any existing list, and each new field is created
                    // belonging to this table.
                    Fields = new NamedList<TableField>();
                    reader.AddObjects(() => new TableField(this), Fields);
                    break;
                case "viewParameters":
                    ViewParameters = reader.ReadObjects(() => new ViewParameter());
                    break;
                default:
                    // Members not handled here go to the base class.
                    base.ReadJsonProperty(reader, member);
                    break;
            }
        }

        public override void WriteJsonFields(JsonWriter writer)
        {
            base.WriteJsonFields(writer);
            writer.Write("name", Name);
            writer.Write("description", Description);
            writer.Write("isView", IsView);
            writer.Write("fields", Fields.Cast<IJsonSerializable>());
            // viewParameters is written only when the list is non-empty. When it is absent,
            // reading leaves the default empty list.
            if (ViewParameters.Count > 0)
                writer.Write("viewParameters", ViewParameters.Cast<IJsonSerializable>());
        }
    }
}
