/*
 * Models one join in a table extraction definition: an operator, a left table, an optional right
 * table and the field pairs that link them. A null right table stands for a self-join. The
 * RightTable getter then falls back to the left table, and the setters and the JSON reader turn a
 * right table equal to the left one into null. Changing either table clears the mappings, because
 * their fields belong to the old tables. While JSON is read, UpdateTable resolves table names
 * against the definition. Mappings read before those names sit on placeholder tables, and their
 * fields are later moved onto the real tables.
 */
using System;
using System.Collections.Generic;
using Wellano.Common;
using Wellano.Extractors.Common;
using Wellano.Json;

namespace Wellano.Extractors.Table
{
    public sealed class Join : JsonSerializableObject, IDeepCopyable
    {
        private readonly TableExtractionDefinition definition;
        /// <summary>
        /// Null when no operator is set; the getter then yields the enum's default, and the setter
        /// stores a zero value as null.
        /// </summary>
        private JoinOperator? joinOperator;
        private Table         leftTable;
        private Table         rightTable;

        public JoinOperator JoinOperator
        {
            get { return joinOperator.GetValueOrDefault(); }
            set { joinOperator = value == 0 ? null : (JoinOperator?)value; }
        }

        public Table LeftTable
        {
            get { return leftTable; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException(nameof(value));
                if (leftTable == value)
                    return;
                // If the join was a self-join, the old left table becomes the explicit right
                // table, so only the left side changes. For example, a self-join on A whose left
                // is set to B becomes B joined to A.
                if (rightTable == null)
                    rightTable = leftTable;
                leftTable = value;
                // The existing mappings point at fields of the old table, so they are dropped
                // rather than left pointing at the wrong table.
                FieldMappings.Clear();
            }
        }

        public Table RightTable
        {
            get { return rightTable ?? leftTable; }
            set
            {
                if (value == rightTable || (rightTable == null && value == leftTable))
                    return;
                // Passing the left table or null stores null, which keeps the self-join form that
                // ReadJson and WriteJsonFields work with.
                rightTable = value == leftTable ? null : value;
                FieldMappings.Clear();
            }
        }

        /// <summary>
        /// Goes through the validating constructor, whose property setters clear FieldMappings. The
        /// deep copy of the template's mappings is assigned only afterwards, so it is not cleared.
        /// </summary>
        private Join(Join template) : this(template.definition, template.leftTable, template.rightTable, template.JoinOperator)
        {
            FieldMappings = template.FieldMappings.CopyDeep();
        }

        public IList<JoinFieldMapping> FieldMappings { get; private set; } = new List<JoinFieldMapping>();

        public Join(TableExtractionDefinition definition)
        {
            this.definition = definition ?? throw new ArgumentNullException(nameof(definition));
        }

        /// <summary>
        /// Both tables must already be in the definition's table list; a null right table makes a
        /// self-join.
        /// </summary>
        public Join(TableExtractionDefinition definition, Table leftTable, Table rightTable, JoinOperator joinOperator) : this(definition)
        {
            if (leftTable == null)
                throw new ArgumentNullException(nameof(leftTable));

            var definitionTables = this.definition.Tables;
            if (!definitionTables.Contains(leftTable))
                throw new ArgumentException("table not found in definition", nameof(leftTable));
            if (rightTable != null && !definitionTables.Contains(rightTable))
                throw new ArgumentException("table not found in definition", nameof(rightTable));

            // LeftTable is set before RightTable so that a right table equal to the left one is
            // detected and stored as null.
            LeftTable = leftTable;
            RightTable = rightTable;
            JoinOperator = joinOperator;
        }

        /// <summary>
        /// Builds an equivalent join over another definition by looking up its tables by name, then
        /// rebinds each mapping to the new join. It throws InvalidOperationException when a table,
        /// or a field a mapping needs, is missing there.
        /// </summary>
        public Join CopyDeepAndUpdateReferences(TableExtractionDefinition definition)
        {
            if (!definition.Tables.TryGetValue(leftTable.Name, out var lTable))
                throw new InvalidOperationException("Definition does not contain table '" + leftTable.Name + "'");
            // A null right table is a self-join, so the copy keeps a null right table as well.
            Table rTable = null;
            if (rightTable != null && !definition.Tables.TryGetValue(rightTable.Name, out rTable))
                throw new InvalidOperationException("Definition does not contain table '" + rightTable.Name + "'");

            var join = new Join(definition, lTable, rTable, JoinOperator);

            foreach (var mapping in FieldMappings)
                join.FieldMappings.Add(mapping.CopyDeepAndUpdateReferences(definition, join));

            return join;
        }

        public object ObjectCopyDeep()
        {
            return new Join(this);
        }

        /// <summary>
        /// Resolves a table name read from JSON. If the definition has a table of that name and a
        /// placeholder was in use, each mapping's field is moved onto the found table through the
        /// replace callback. Otherwise the placeholder, or a new table, takes the name and is added
        /// to the definition, keeping any fields already created on it. A definition with no table
        /// list gets a new list first.
        /// </summary>
        private Table UpdateTable(string name, Table joinTable, Action<JoinFieldMapping, Table> replace)
        {
            var tables = definition.Tables;
            if (definition.Tables == null)
            {
                tables = new NamedList<Table>();
                definition.Tables = tables;
            }
            else if (tables.TryGetValue(name, out var table))
            {
                if (joinTable != null)
                    foreach (var mapping in FieldMappings)
                        replace(mapping, table);
                return table;
            }

            if (joinTable == null)
                joinTable = new Table();
            joinTable.Name = name;
            tables.Add(joinTable);
            return joinTable;
        }

        public override void ReadJsonProperty(JsonReader reader, string member)
        {
            switch (member)
            {
                case "leftTableName":
                    leftTable = UpdateTable(reader.ReadString(), leftTable, JoinFieldMapping.ReplaceLeftTable);
                    // A left table that resolves to the current right table turns the join back
                    // into the self-join form.
                    if (rightTable == leftTable) rightTable = null;
                    break;
                case "rightTableName":
                    var rightTableName = reader.ReadString();
                    // A null name marks a self-join on the left table.
                    rightTable = rightTableName == null ? null : UpdateTable(rightTableName, rightTable, JoinFieldMapping.ReplaceRightTable);
                    if (rightTable == leftTable) rightTable = null;
                    break;
                case "fieldMappings":
                    // Mappings resolve their field names through LeftTable and RightTable as they
                    // are read. If the table names have not been read yet, unnamed placeholder
                    // tables are created here, and UpdateTable or ReadJson later moves their
                    // fields onto the real tables.
                    if (leftTable == null) leftTable = new Table();
                    if (rightTable == null) rightTable = new Table();
                    FieldMappings = reader.ReadObjects(() => new JoinFieldMapping(this));
                    break;
                case "joinOperator":
                    // Goes through the property setter, so a zero value is stored as null.
                    JoinOperator = reader.ReadEnum<JoinOperator>();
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
            // A self-join is written without a right table name, so the placeholder made for its
            // mappings is never named: the mappings move onto the left table.
            if (rightTable != null && rightTable.Name == null)
            {
                // Each right field is replaced by the left table's field of the same name, or
                // moved onto the left table if it has no such field.
                foreach (var mapping in FieldMappings)
                    JoinFieldMapping.ReplaceRightTable(mapping, leftTable);
                rightTable = null;
            }

            return true;
        }

        public override void WriteJsonFields(JsonWriter writer)
        {
            // Writes the nullable field rather than the JoinOperator property, so an unset
            // operator is passed as null instead of the enum default.
            writer.Write("joinOperator", joinOperator);
            writer.Write("leftTableName", leftTable.Name);
            writer.Write("rightTableName", rightTable?.Name);
            writer.Write("fieldMappings", FieldMappings);
        }
    }
}
