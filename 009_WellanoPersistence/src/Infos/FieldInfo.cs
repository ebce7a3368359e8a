using Wellano.Common;

using System.Collections.Generic;

namespace Wellano.Persistence.Infos
{
    /// <summary>
    /// Represents information about a field, including its name, selection criteria, and range selections.
    /// </summary>
    /// <param name="name">The unique name of the field.</param>
    /// <param name="selections">A list of single-value selections for the field.</param>
    /// <param name="rangeSelections">A list of range selections for the field.</param>
    public sealed class FieldInfo(string name, IList<SingleValueSelectionInfo> selections, IList<RangeValueSelectionInfo> rangeSelections) : IHasName
    {
        /// <summary>
        /// Name is settable so a store can assign it from the file name through IHasName.
        /// </summary>
        public string Name { get; set; } = name;
        /// <summary>
        /// The lists passed to the constructor are exposed as given, so changes to them are visible
        /// here.
        /// </summary>
        public IList<SingleValueSelectionInfo> Selections { get; } = selections;
        public IList<RangeValueSelectionInfo> RangeSelections { get; } = rangeSelections;
    }
}
