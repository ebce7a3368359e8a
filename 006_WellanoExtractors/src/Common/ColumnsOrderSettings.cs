/*
 * Stores a display order for result columns as name/index pairs and reads and writes it as JSON.
 * InitializeResultColumns seeds the list from the current columns,
 * AreResultColumnsStillSynchronized checks that stored names still match those columns, and
 * ChangeColumnOrder reorders by swapping two indexes or by shifting a run of them. Names come from
 * the static ColumnNameConverter, so seeding, checking and lookups, including those in
 * ColumnsReordered, must all go through it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Wellano.Extractors.Conversion;
using Wellano.Json;

namespace Wellano.Extractors.Common
{
    public sealed class ColumnsOrderSettings : JsonSerializableObject, IDeepCopyable
    {
        /// <summary>
        /// Shared by all instances so stored names stay comparable with names computed elsewhere.
        /// </summary>
        public static ColumnNameConverter ColumnNameConverter { get; } = new(new NameConverter(), '_', ColumnNameStyle.PrefixedCode); //used only to identify headers

        public bool IsEnabled { get; set; }

        /// <summary>
        /// Null until InitializeResultColumns runs or JSON supplies it; the reordering methods use
        /// it without a null check.
        /// </summary>
        public IList<ColumnOrder> ColumnOrders { get; private set; }

        public ColumnsOrderSettings() { }

        public void InitializeResultColumns(IList<ResultColumn> columns)
        {
            // Replaces any earlier list; each entry's display index is the column's IndexOf
            // position, giving 0, 1, 2, ... for distinct columns.
            ColumnOrders = new List<ColumnOrder>(columns.Count);
            foreach (var col in columns)
                ColumnOrders.Add(new ColumnOrder(col.GetName(ColumnNameConverter), columns.IndexOf(col)));
        }

        public bool AreResultColumnsStillSynchronized(IList<ResultColumn> columns)
        {
            if (columns == null) { throw new ArgumentNullException(nameof(columns)); }

            // A list that was never initialised counts as out of sync.
            if (ColumnOrders == null) { return false; }

            var columnsInOrderListButNotInProperties = ColumnOrders.Select(col => col.ResultColumnName)
                                                                    .Except(columns.Select(col => col.GetName(ColumnNameConverter)));//IEnumerable<String>

            var columnsInPropertiesButNotInOrderList = columns.Select(col => col.GetName(ColumnNameConverter)) // IEnumerable<String>
                                                              .Except(ColumnOrders.Select(col => col.ResultColumnName));
            // Except works on sets, so only a name present on one side alone breaks
            // synchronisation; duplicates or a different order do not.
            return !columnsInOrderListButNotInProperties.Any() && !columnsInPropertiesButNotInOrderList.Any();
        }

        private ColumnsOrderSettings(bool isEnabled, IList<ColumnOrder> columnOrders)
        {
            IsEnabled = isEnabled;
            // Each entry is copied, so changing display indexes on the copy leaves the source
            // untouched; a null list stays null.
            ColumnOrders = columnOrders is null ? null! : [.. columnOrders.Select(col => col.Copy()).ToList()];
        }

        /// <summary>
        /// The column that held newIndex takes over the old index, so indexes remain a permutation:
        /// moving B from 3 to 1 while A holds 1 leaves A at 3 and B at 1.
        /// </summary>
        private void SwapIndexes(ColumnOrder colOrderToChange, int newIndex)
        {
            int currentIndex = colOrderToChange.DisplayIndex;

            var conflictingIndexColumn = ColumnOrders.FirstOrDefault(order => order.DisplayIndex == newIndex);

            if (conflictingIndexColumn is not null)
                conflictingIndexColumn.DisplayIndex = currentIndex;

            colOrderToChange.DisplayIndex = newIndex;
        }

        /// <summary>
        /// Shifts every entry between the old and new position by one toward the gap, then places
        /// the column: moving index 4 to 1 turns 1, 2, 3 into 2, 3, 4.
        /// </summary>
        private void MoveAllIndexes(ColumnOrder colOrderToChange, int newIndex)
        {
            int currentIndex = colOrderToChange.DisplayIndex;
            ColumnOrder? lastChangedCol = null;

            // If moving down the list (to a lower index), increment indexes between newIndex and currentIndex
            if (currentIndex > newIndex)
            {
                for (int i = newIndex; i < currentIndex; i++)
                {
                    // After its increment the changed entry holds i + 1, the next value searched,
                    // so excluding it makes the next step pick the column that originally held
                    // that index.
                    lastChangedCol = ColumnOrders.FirstOrDefault(order => order.DisplayIndex == i && order != lastChangedCol)!; // ensures distinct columns are affected
                    lastChangedCol.DisplayIndex++;
                }
            }
            else // If moving up the list (to a higher index), decrement indexes between currentIndex and newIndex
            {
                // Counts down from newIndex for the same reason: moving 1 to 4 turns 4, 3, 2 into
                // 3, 2, 1, and each decremented entry is skipped by the next search.
                for (int i = newIndex; i > currentIndex; i--)
                {
                    lastChangedCol = ColumnOrders.FirstOrDefault(order => order.DisplayIndex == i && order != lastChangedCol)!;
                    lastChangedCol.DisplayIndex--;
                }
            }

            colOrderToChange.DisplayIndex = newIndex;
        }

        public enum ChangeMode
        {
            Swap,
            Insert
        }

        public void ChangeColumnOrder(string resultColumnName, int newIndex, ChangeMode changeMode)
        {
            var columnToChange = ColumnOrders.FirstOrDefault(order => order.ResultColumnName.Equals(resultColumnName, StringComparison.Ordinal))
                                 ?? throw new KeyNotFoundException("Result column not found: " + resultColumnName);

            // A request for the current index returns before the range check, so it never throws.
            if (columnToChange.DisplayIndex == newIndex)
                return;

            // The range is checked before any entry changes, so a rejected call leaves the order
            // intact.
            if (newIndex < 0 || newIndex >= ColumnOrders.Count)
                throw new ArgumentOutOfRangeException($"Display index out of range: {newIndex}");

            if (changeMode == ChangeMode.Swap)
            {
                SwapIndexes(columnToChange, newIndex);
                return;
            }

            if (changeMode == ChangeMode.Insert)
            {
                MoveAllIndexes(columnToChange, newIndex);
            }
        }

        public override void ReadJsonProperty(JsonReader reader, string member)
        {
            switch (member)
            {
                case "isEnabled":
                    IsEnabled = reader.ReadBoolean();
                    break;
                case "columnOrders":
                    ColumnOrders = reader.ReadObjects<ColumnOrder>();
                    break;
                default:
                    // Unknown members are skipped, so JSON with extra fields still loads.
                    reader.Skip();
                    break;
            }
        }

        public override void WriteJsonFields(JsonWriter writer)
        {
            base.WriteJsonFields(writer);
            writer.Write("isEnabled", IsEnabled);
            writer.Write("columnOrders", ColumnOrders);
        }

        public object ObjectCopyDeep() => new ColumnsOrderSettings(IsEnabled, ColumnOrders);
    }
}
