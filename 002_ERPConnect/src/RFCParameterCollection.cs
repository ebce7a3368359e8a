/*
 * Keeps a function's parameters in insertion order and finds them by name without regard to case.
 * The indexer, Contains and Add all search through TryGetIndex with a linear scan. Because Add
 * replaces a parameter of the same name, names stay unique. CopyDeep builds an independent copy by
 * cloning each parameter.
 */
using System.Collections;
using System.Collections.Generic;

namespace ERPConnect
{
    /// <summary>
    /// The exports, imports or changing parameters of a function, found by name without regard
    /// to case.
    /// </summary>
    public class RFCParameterCollection : IEnumerable<RFCParameter>
    {
        /// <summary>
        /// Insertion order is kept, and a replaced parameter keeps its position.
        /// </summary>
        private readonly List<RFCParameter> parameters = new();

        public int Count => parameters.Count;

        /// <summary>
        /// Position lookup; an out-of-range index throws from the list.
        /// </summary>
        public RFCParameter this[int index] => parameters[index];

        /// <exception cref="KeyNotFoundException">No parameter has that name.</exception>
        public RFCParameter this[string name] =>
            TryGetIndex(name, out int index)
                ? parameters[index]
                : throw new KeyNotFoundException(string.Format(Messages.CouldnotfindElement_0, name));

        /// <summary>
        /// Adds the parameter, replacing one of the same name.
        /// </summary>
        public RFCParameter Add(RFCParameter parameter)
        {
            // A same-named parameter is replaced in place. Adding "FUNCNAME" twice leaves Count at
            // 1 and stores the second object.
            if (TryGetIndex(parameter.Name, out int index))
            {
                parameters[index] = parameter;
            }
            else
            {
                parameters.Add(parameter);
            }

            return parameter;
        }

        public RFCParameter Add(string name, RFCTYPE type) => Add(new RFCParameter(name, type));

        public RFCParameter Add(string name, RFCTYPE type, int length) => Add(new RFCParameter(name, type, length));

        public RFCParameter Add(string name, RFCTYPE type, int length, int decimals) =>
            Add(new RFCParameter(name, type, length, decimals));

        public RFCParameter Add(string name, RFCTYPE type, int length, int decimals, object value) =>
            Add(new RFCParameter(name, type, length, decimals, value));

        public RFCParameter Add(string name, RFCTableColumnCollection columns) => Add(new RFCParameter(name, columns));

        public bool Contains(string name) => TryGetIndex(name, out _);

        public bool TryGetIndex(string name, out int index)
        {
            // "funcname" finds "FUNCNAME". With no match, index is -1 and the result is false.
            index = parameters.FindIndex(p => string.Equals(p.Name, name, System.StringComparison.OrdinalIgnoreCase));
            return index >= 0;
        }

        public void Clear() => parameters.Clear();

        public RFCParameterCollection CopyDeep()
        {
            var copy = new RFCParameterCollection();
            foreach (var parameter in parameters)
            {
                // Added straight to the list, skipping the name check; the names are already
                // unique. Clone copies structure and table values, so changing the copy leaves the
                // original alone.
                copy.parameters.Add(parameter.Clone());
            }

            return copy;
        }

        public IEnumerator<RFCParameter> GetEnumerator() => parameters.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
