/*
 * Builds a table that stands in for several base tables joined together, giving each base column a
 * copy under a derived name. The constructor fills the field dictionary from every column field of
 * every base table. TryGetColumnField then uses the same id scheme to send a lookup of an original
 * field to its copy.
 */
using System;
using System.Collections.Generic;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Model.Queries;

namespace UiPath.ProcessMining.Core.Apps.Optimizations
{
    public class MaterializedJoinTable : Table
    {
        public MaterializedJoinTable(string name, IEnumerable<Table> baseTables, IAppObjectResolver resolver)
            : base(name, name, false, TableAttributes.None)
        {
            AddReplacementFields(this.Fields, baseTables, resolver);
            this.BaseTables = baseTables;
        }

        public IEnumerable<Table> BaseTables { get; }

        public static string MaterializedFieldPrefix(string tableId) => $"{tableId}__";
        public static string MaterializedFieldName(ColumnField field) => $"{MaterializedFieldPrefix(field.Table.Id)}{field.Column}";

        /// <summary>
        /// The copy key comes from the requested field's Id alone. A field with no copy, or whose
        /// copy is not a ColumnField, falls through to the ordinary lookup unchanged.
        /// </summary>
        public override ColumnField? TryGetColumnField(ColumnField field)
        {
            var materializedId = MaterializedId(field);
            if (Fields.TryGetValue(materializedId, out var field1))
            {
                if (field1 is ColumnField cof)
                    return base.TryGetColumnField(cof);
            }

            return base.TryGetColumnField(field);
        }

        private static FieldId MaterializedId(IField field) => new($"__materialized_{field.Id}");
        private void AddReplacementFields(Dictionary<FieldId, IField> fields, IEnumerable<Table> baseTables, IAppObjectResolver resolver)
        {


            foreach (var table in baseTables)
            {
                foreach (var f in table.ColumnFields.Values)
                {
                    // Example: column "amount" of table "Cases" becomes column "Cases__amount",
                    // stored under "__materialized_" followed by the field's Id.
                    var materializedName = MaterializedFieldName(f);
                    var materializedId = MaterializedId(f);


                    // Assigning through the indexer lets a later field with the same key overwrite
                    // an earlier one. The IdField arm is tried first, and its copy is a
                    // ReferenceField pointing back to the original field's Id.
                    fields[materializedId] = f switch
                    {
                        IdField idField => new ReferenceField(new ReferenceFieldDto(f.Id, new ColumnId(materializedName), materializedId, null, null), f.Exists, f.DatabaseType, f.IsRestricted, this, resolver),
                        ColumnField columnField => new ColumnField(
                            new ColumnFieldDto(new ColumnId(materializedName), columnField.DataKind, materializedId, null, null)
                            , columnField.Exists, columnField.DatabaseType, columnField.IsRestricted, false, this),
                        _ => throw new NotImplementedException("IField implementation not deriving from ColumnField"),
                    };
                }
            }
        }
    }
}
