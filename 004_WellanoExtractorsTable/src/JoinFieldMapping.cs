/*
 * Pairs a field of a join's left table with a field of its right table and keeps the pair
 * consistent with its owning Join through copying and JSON round trips. While JSON is read, field
 * names are resolved through the join's current tables, which may still be placeholders. Join then
 * calls ReplaceLeftTable or ReplaceRightTable to move the fields onto the tables it finds. When
 * the right field name equals the left one, it is left out on writing and restored from the left
 * name on reading.
 */
using System;
using Wellano.Common;
using Wellano.Extractors.Common;
using Wellano.Json;

namespace Wellano.Extractors.Table
{
    public sealed class JoinFieldMapping : JsonSerializableObject, IDeepCopyable
    {
        /// <summary>
        /// The owning join, fixed at construction. Its current LeftTable and RightTable decide
        /// which tables fields are checked against and looked up in.
        /// </summary>
        private readonly Join join;

        public TableField LeftField { get; set; }
        public TableField RightField { get; set; }

        public JoinFieldMapping(Join join)
        {
            this.join = join ?? throw new ArgumentNullException(nameof(join));
        }

        /// <summary>
        /// A copy made this way still belongs to the template's join.
        /// </summary>
        private JoinFieldMapping(JoinFieldMapping template) : this(template, template.join)
        {
        }

        private JoinFieldMapping(JoinFieldMapping template, Join join) : this(join, template.LeftField, template.RightField)
        {
        }

        /// <summary>
        /// The check compares with join.RightTable, which is the left table for a self-join, so a
        /// self-join needs both fields from the left table.
        /// </summary>
        public JoinFieldMapping(Join join, TableField leftField, TableField rightField) : this(join)
        {
            if (leftField == null)
                throw new ArgumentNullException(nameof(leftField));
            if (rightField == null)
                throw new ArgumentNullException(nameof(rightField));
            if (join.LeftTable != leftField.Table)
                throw new ArgumentException("Left field must be part of left table.");
            if (join.RightTable != rightField.Table)
                throw new ArgumentException("Right field must be part of right table.");

            LeftField = leftField;
            RightField = rightField;
        }

        /// <summary>
        /// Looks up the tables and then the fields by name in the target definition. The new
        /// mapping's constructor then checks that they belong to the given join, so that join must
        /// be built over the same definition, as Join.CopyDeepAndUpdateReferences does.
        /// </summary>
        public JoinFieldMapping CopyDeepAndUpdateReferences(TableExtractionDefinition definition, Join join)
        {
            if (!definition.Tables.TryGetValue(LeftField.Table.Name, out var leftTable))
                throw new InvalidOperationException("Definition does not contain required table.");
            if (!definition.Tables.TryGetValue(RightField.Table.Name, out var rightTable))
                throw new InvalidOperationException("Definition does not contain required table.");
            if (!leftTable.Fields.TryGetValue(LeftField.Name, out var leftField))
                throw new InvalidOperationException("Definition does not contain required field.");
            if (!rightTable.Fields.TryGetValue(RightField.Name, out var rightField))
                throw new InvalidOperationException("Definition does not contain required field.");

            return new JoinFieldMapping(join, leftField, rightField);
        }

        public object ObjectCopyDeep()
        {
            return new JoinFieldMapping(this);
        }

        /// <summary>
        /// Returns the new table's field with the old field's name if there is one, dropping the
        /// old field object. Otherwise the old field itself is reassigned to the new table and
        /// added to its fields, and the field list is created first if it is null.
        /// </summary>
        private TableField ReplaceTable(Table newTable, TableField oldField)
        {
            var tableFields = newTable.Fields;
            if (tableFields == null)
            {
                tableFields = new NamedList<TableField>();
                newTable.Fields = tableFields;
            }
            else if (tableFields.TryGetValue(oldField.Name, out var newField))
                return newField;

            oldField.Table = newTable;
            tableFields.Add(oldField);
            return oldField;
        }

        /// <summary>
        /// Matches the callback shape that Join.UpdateTable takes; only the left field is touched.
        /// </summary>
        internal static void ReplaceLeftTable(JoinFieldMapping mapping, Table newTable)
        {
            mapping.LeftField = mapping.ReplaceTable(newTable, mapping.LeftField);
        }

        internal static void ReplaceRightTable(JoinFieldMapping mapping, Table newTable)
        {
            mapping.RightField = mapping.ReplaceTable(newTable, mapping.RightField);
        }

        public override void ReadJsonProperty(JsonReader reader, string member)
        {
            switch (member)
            {
                case "leftFieldName":
                    // GetOrAddField runs on the join's tables as they are at this moment, which
                    // may be placeholders that Join created before the table names were read.
                    LeftField = join.LeftTable.GetOrAddField(reader.ReadString());
                    break;
                case "rightFieldName":
                    RightField = join.RightTable.GetOrAddField(reader.ReadString());
                    break;
                default:
                    base.ReadJsonProperty(reader, member);
                    break;
            }
        }

        public override bool ReadJson(JsonReader reader)
        {
            if (!base.ReadJson(reader))
                return false;
            // A missing rightFieldName means the right field has the left field's name, mirroring
            // WriteJsonFields. This relies on leftFieldName having been read.
            if (RightField == null)
                RightField = join.RightTable.GetOrAddField(LeftField.Name);

            return true;
        }

        public override void WriteJsonFields(JsonWriter writer)
        {
            base.WriteJsonFields(writer);
            var leftFieldName = LeftField.Name;
            writer.Write("leftFieldName", leftFieldName);
            var rightFieldName = RightField.Name;
            // Uses an ordinal comparison, so names that differ only in case are both written. Left
            // and right fields named "id" write only leftFieldName, while "id" and "ID" write
            // both.
            if (!leftFieldName.Equals(rightFieldName, StringComparison.Ordinal))
                writer.Write("rightFieldName", rightFieldName);
        }
    }
}
