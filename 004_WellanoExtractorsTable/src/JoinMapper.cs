/*
 * Derives inner joins between the tables of a TableExtractionDefinition by matching fields through
 * their check tables, and appends them to the definition's Joins. MapJoinsForTable first tries
 * primary-key fields and falls back to all fields. Each try runs up to three searches in turn:
 * tables its fields point to, tables whose fields point to it, and tables that share a check table
 * lying outside the definition. Every search builds a candidate Join per table pair, fills its
 * field mappings by name and check table, and keeps it only if some mapping has a left field other
 * than MANDT. Both filters leave out client fields.
 */
using Wellano.Extractors.Common;

namespace Wellano.Extractors.Table
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Wellano.Common;

    using ERPConnect;

    internal sealed class JoinMapper
    {
        private readonly TableExtractionDefinition definition;

        #region JoinMapper methods

        public JoinMapper(TableExtractionDefinition definition)
        {
            this.definition = definition ?? throw new ArgumentNullException(nameof(definition));
        }

        public void MapJoinsForTable(Table table)
        {
            // Local filters passed down to every search, so each table in a pair is narrowed the
            // same way.
            IList<TableField> PrimaryKeyFilter(Table t) 
                => t.Fields.Where(f => f.IsPrimaryKey && !f.IsClientField).ToList();

            IList<TableField> AllFieldsFilter(Table t) 
                => t.Fields.Where(f => !f.IsClientField).ToList();

            // A table that already is the right table of a join gets no further joins from this
            // call.
            if (IsRightTableOfAnyJoin(table)) { return; }

            // Add joins for primary keys, if any can be added, don't search for other fields.
            if (AddJoinsForTable(table, PrimaryKeyFilter)) { return; }

            // Search for other (non-primary-key) fields.
            AddJoinsForTable(table, AllFieldsFilter);
        }

        #endregion JoinMapper methods

        #region private methods

        private bool AddJoinsForReferenceTables(Table referencingTable, IList<TableField> referencingTableFields,
            IList<Table> referenceTables, Func<Table, IList<TableField>> filter)
        {
            bool hasChanged = false;

            // Self-pairs are skipped, since a field's check table can name its own table.
            foreach (var referenceTable in referenceTables.Where(t => t != referencingTable))
            {
                // A candidate is skipped if it already is a join's right table, or if it is
                // already joined to this table in either direction.
                if (!IsRightTableOfAnyJoin(referenceTable) && !ExistsJoin(referenceTable, referencingTable))
                {
                    IList<TableField> referenceTableFields = filter(referenceTable);
                    // |= stays true once any pair produced a join, while every remaining candidate
                    // is still tried.
                    hasChanged |= AddDirectAndIndirectJoinsForTable(referencingTable, referencingTableFields,
                        referenceTable, referenceTableFields);
                }
            }

            return hasChanged;
        }

        private bool AddJoinsForReferencingTables(Table referenceTable, IList<TableField> referenceTableFields,
            IList<Table> referencingTables, Func<Table, IList<TableField>> filter)
        {
            bool hasChanged = false;

            foreach (Table referencingTable in referencingTables.Where(t => t != referenceTable))
            {
                if (!IsRightTableOfAnyJoin(referencingTable) && !ExistsJoin(referenceTable, referencingTable))
                {
                    IList<TableField> referencingTableFields = filter(referencingTable);
                    hasChanged |= AddDirectAndIndirectJoinsForTable(referencingTable, referencingTableFields,
                        referenceTable, referenceTableFields);
                }
            }

            return hasChanged;
        }

        private bool AddJoinsForTable(Table table, Func<Table, IList<TableField>> filter)
        {
            IList<TableField> filteredFields = filter(table);

            // These are the definition's tables named by the check table of some filtered field;
            // the searched table itself may be among them and is dropped in the loop.
            IList<Table> referenceTables = FindReferenceTables(filteredFields).ToList();
            if (AddJoinsForReferenceTables(table, filteredFields, referenceTables, filter)) { return true; }

            // Reached only when no reference table produced a join; here the searched table
            // becomes the reference side.
            IList<Table> referencingTables = FindReferencingTables(table, filter).ToList();
            if (AddJoinsForReferencingTables(table, filteredFields, referencingTables, filter)) { return true; }

            // Find all tables which do not have a check table within the definition for any of their filtered fields
            // and share a check table with some of the filtered fields of the search table.
            referenceTables = definition.Tables.Where(t =>
            {
                if (t == table) { return false; }

                IList<TableField> fieldsOfTable2 = filter(t);

                // Example: T2 qualifies if none of its filtered fields has a check table that is
                // in the definition, and one of them uses check table CUST, which is not in the
                // definition, as does a filtered field of the searched table.
                return 
                    fieldsOfTable2.All(f => string.IsNullOrEmpty(f.CheckTable) || !definition.Tables.TryGetIndex(f.CheckTable, out _)) &&
                    fieldsOfTable2.Any(f1 => !string.IsNullOrEmpty(f1.CheckTable) && filteredFields.Any(f2 => !string.IsNullOrEmpty(f2.CheckTable) && f1.CheckTable == f2.CheckTable));
            }).ToList();
            // The matched tables are passed as referencing tables, so the searched table again
            // stays on the reference side.
            return AddJoinsForReferencingTables(table, filteredFields, referenceTables, filter);
        }

        private void AddJoin(Join join)
        {
            // Rejects a duplicate in either direction.
            if (ExistsJoin(join.LeftTable, join.RightTable)) { return; }

            // A join without field mappings is never stored.
            if (0 < join.FieldMappings.Count) { definition.Joins.Add(join); }
        }

        private IEnumerable<Table> FindReferenceTables(IList<TableField> fields) 
            => definition.Tables.Where(t => fields.Any(f => f.CheckTable == t.Name));

        private IEnumerable<Table> FindReferencingTables(Table table, Func<Table, IList<TableField>> filter) 
            => definition.Tables.Where(t =>
                t != table && filter(t).Any(f => !string.IsNullOrEmpty(f.CheckTable) && f.CheckTable == table.Name && f.CheckTable != t.Name));

        private bool IsRightTableOfAnyJoin(Table table) => definition.Joins.Any(j => j.RightTable == table);

        private bool ExistsJoin(Table a, Table b) 
            => definition.Joins.Any(j => (j.LeftTable == a && j.RightTable == b) || (j.LeftTable == b && j.RightTable == a));

        /// <summary>
        /// This is a filtered cross product. Each reference field is paired with each referencing
        /// field that meets the condition. Item1 is the reference field and Item2 is the
        /// referencing field.
        /// </summary>
        private static IEnumerable<Tuple<TableField, TableField>> MapFieldsByCondition(IEnumerable<TableField> referenceTableFields,
            IEnumerable<TableField> referencingTableFields, Func<TableField, TableField, bool> condition) 
            => from f1 in referenceTableFields from f2 in referencingTableFields where condition(f1, f2) select new Tuple<TableField, TableField>(f1, f2);

        private static void AddFieldsToJoinByCondition(Join join, IList<TableField> referencingTableFields,
            IList<TableField> referenceTableFields, Func<TableField, TableField, bool> condition) 
        {
            IEnumerable<Tuple<TableField, TableField>> mapping = MapFieldsByCondition(referenceTableFields,
                referencingTableFields, condition);

            foreach (Tuple<TableField, TableField> tuple in mapping)
            {
                join.FieldMappings.Add(new JoinFieldMapping(join, tuple.Item1, tuple.Item2));
            }
        }

        private bool AddDirectAndIndirectJoinsForTable(Table referencingTable, IList<TableField> referencingTableFields,
            Table referenceTable, IList<TableField> referenceTableFields)
        {
            // The candidate reaches the definition only through AddJoin. A field pair cannot meet
            // both conditions below: the first needs the check table to be the reference table,
            // which is in the definition, and the second needs it to be outside the definition.
            // Example: a referencing field ORDERNO with check table HEAD and a HEAD field ORDERNO
            // give one mapping.
            var join = new Join(definition, referenceTable, referencingTable, JoinOperator.Inner);

            // Find all fields which have a check table and join with another table if referenceTableFields include the check table
            AddFieldsToJoinByCondition(join, referencingTableFields, referenceTableFields,
                (f1, f2) => !string.IsNullOrEmpty(f2.CheckTable) && f1.Name == f2.Name && f2.CheckTable == referenceTable.Name);
            
            // Find all fields with equal names and equal check tables
            // where the check table is not one of the tables of the definition
            AddFieldsToJoinByCondition(join, referencingTableFields, referenceTableFields,
                (f1, f2) => f1.Name == f2.Name && !string.IsNullOrEmpty(f1.CheckTable) && f1.CheckTable == f2.CheckTable
                    && definition.Tables.All(t => t.Name != f1.CheckTable && t.Name != f2.CheckTable));

            // All is true for an empty list, so a join with no mappings returns false here, just
            // like a join that matches only on MANDT.
            if (join.FieldMappings.All(m => m.LeftField.Name == "MANDT"))
            {
                return false;
            }

            AddJoin(join);
            // True whenever mappings exist, which is also what AddJoin requires before it stores
            // the join.
            return 0 < join.FieldMappings.Count;
        }

        #endregion private methods
    }
}
