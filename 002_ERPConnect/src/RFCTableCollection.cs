/*
 * Keeps a function's tables in a list in the order they were added. The indexer, Add and Contains
 * all find a table through TryGetIndex, which searches linearly and ignores case. Adding a table
 * whose name matches an existing one overwrites that entry in place, so names stay unique.
 * CopyDeep clones every table together with its rows.
 */
using System.Collections;
using System.Collections.Generic;

namespace ERPConnect
{
    /// <summary>
    /// The tables of a function, found by name without regard to case.
    /// </summary>
    public class RFCTableCollection : IEnumerable<RFCTable>
    {
        private readonly List<RFCTable> tables = new();

        public int Count => tables.Count;

        public RFCTable this[int index] => tables[index];

        /// <exception cref="KeyNotFoundException">No table has that name.</exception>
        public RFCTable this[string name] =>
            TryGetIndex(name, out int index)
                ? tables[index]
                : throw new KeyNotFoundException(string.Format(Messages.Couldnotfindstructurenodefortable_0, name));

        /// <summary>
        /// Adds the table, replacing one of the same name.
        /// </summary>
        public RFCTable Add(RFCTable table)
        {
            // The replacement keeps the old table's position, so integer indexes of other tables
            // do not shift. For example, adding "items" when "ITEMS" sits at index 1 puts the new
            // table at index 1.
            if (TryGetIndex(table.Name, out int index))
            {
                tables[index] = table;
            }
            else
            {
                tables.Add(table);
            }

            return table;
        }

        public RFCTable Add(string name, RFCTableColumnCollection columns) => Add(new RFCTable(name, columns));

        public bool Contains(string name) => TryGetIndex(name, out _);

        public bool TryGetIndex(string name, out int index)
        {
            // FindIndex gives -1 when nothing matches, and the next line turns that into false.
            index = tables.FindIndex(t => string.Equals(t.Name, name, System.StringComparison.OrdinalIgnoreCase));
            return index >= 0;
        }

        public void Clear() => tables.Clear();

        public RFCTableCollection CopyDeep()
        {
            var copy = new RFCTableCollection();
            foreach (var table in tables)
            {
                // Entries are written to the copy's list directly, without Add's name lookup; the
                // source's names are already unique. Each clone gets cloned rows but receives the
                // same column collection object as its source table.
                copy.tables.Add(table.Clone());
            }

            return copy;
        }

        public IEnumerator<RFCTable> GetEnumerator() => tables.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
