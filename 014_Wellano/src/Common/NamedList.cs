namespace Wellano.Common
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Collection with named string index access.
    /// </summary>
    /// <typeparam name="T">The type of the items.</typeparam>
    public class NamedList<T> : IList<T>
        where T : IHasName
    {
        /// <summary>
        /// Invariant: namesToIndices maps each element's Name, compared without case, to its
        /// current position in elements.
        /// </summary>
        readonly List<T> elements;
        readonly Dictionary<string, int> namesToIndices;

        /// <summary>
        /// Gets the number of elements contained in the <see cref="ICollection{T}"/>.
        /// </summary>
        /// <returns>
        /// The number of elements contained in the <see cref="ICollection{T}"/>.
        /// </returns>
        public int Count => this.elements.Count;
        /// <summary>
        /// Gets a value indicating whether the <see cref="ICollection{T}"/> is read-only.
        /// </summary>
        /// <returns>
        /// true if the <see cref="ICollection{T}"/> is read-only; otherwise, false.
        /// </returns>
        public bool IsReadOnly => false;

        /// <summary>
        /// Initializes a new instance of the <see cref="NamedList{T}"/> class.
        /// </summary>
        /// <param name="capacity">The capacity.</param>
        public NamedList(int capacity)
        {
            this.elements = new List<T>(capacity);
            // Names are matched case-insensitively, so "Item" and "ITEM" cannot both be present;
            // Add throws on the duplicate.
            this.namesToIndices = new Dictionary<string, int>(capacity, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NamedList{T}" /> class.
        /// </summary>
        public NamedList() : this(1)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NamedList{T}" /> class.
        /// </summary>
        public NamedList(IEnumerable<T> enumerable) : this()
        {
            // Replaces the list made by the chained constructor while keeping its dictionary; a
            // duplicate name throws partway, leaving the dictionary out of step with the elements.
            this.elements = new List<T>(enumerable);
            for (int i = 0; i < this.elements.Count; ++i)
            {
                this.namesToIndices.Add(this.elements[i].Name, i);
            }
        }

        /// <summary>
        /// Removes all items from the <see cref="ICollection{T}"/>.
        /// </summary>
        /// <returns>
        /// The is no return value.
        /// </returns>
        public void Clear()
        {
            this.elements.Clear();
            this.namesToIndices.Clear();
        }

        /// <summary>
        /// Copies the elements of the <see cref="ICollection{T}"/> to an
        /// <see cref="Array"/>, starting at a particular <see cref="Array"/>
        /// index.
        /// </summary>
        /// <param name="array">
        /// The one-dimensional <see cref="Array"/> that is the destination of
        /// the elements copied from <see cref="ICollection{T}"/>. The
        /// <see cref="Array"/> must have zero-based indexing.
        /// </param>
        /// <param name="arrayIndex">
        /// The zero-based index in <paramref name="array"/> at which copying
        /// begins.
        /// </param>
        /// <returns>
        /// The is no return value.
        /// </returns>
        public void CopyTo(T[] array, int arrayIndex) => this.elements.CopyTo(array, arrayIndex);

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// A <see cref="IEnumerator"/> that can be used to iterate through
        /// the collection.
        /// </returns>
        public IEnumerator<T> GetEnumerator() => this.elements.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();

        /// <summary>
        /// Determines whether the <see cref="NamedList{T}" /> contains a specified value.
        /// </summary>
        /// <param name="item">The object to locate in the <see cref="NamedList{T}"/>.</param>
        /// <returns>true if the item is found in the <see cref="NamedList{T}"/>; otherwise, false.</returns>
        public bool Contains(T item) => this.elements.Contains(item);

        /// <summary>
        /// Determines the index of a specific item in the <see cref="IList{T}"/>.
        /// </summary>
        /// <param name="item">The object to locate in the <see cref="IList{T}"/>.</param>
        /// <returns>The index of <paramref name="item"/> if found in the list; otherwise, -1.</returns>
        public int IndexOf(T item) => this.elements.IndexOf(item);

        /// <summary>
        /// Tries to the map a name to an index.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="index">The index.</param>
        /// <returns>
        /// <c>true</c> if <paramref name="name" /> if found, <c>false</c> otherwise.
        /// </returns>
        public bool TryGetIndex(string name, out int index) => this.namesToIndices.TryGetValue(name, out index);

        /// <summary>
        /// Maps a name to an index.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>The index of <paramref name="name" />.</returns>
        public int NameToIndex(string name)
        {
            try
            {
                // Rethrown with the missing name so the failure shows which element was requested.
                return this.namesToIndices[name];
            }
            catch (KeyNotFoundException ex)
            {
                throw new KeyNotFoundException($"Cannot find element '{name}'", ex);
            }
        }

        /// <summary>
        /// Gets or sets the <typeparamref name="T" /> at the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        public T this[int index]
        {
            get => this.elements[index];
            set
            {
                if (value is null)
                    throw new ArgumentNullException(nameof(value));

                var name = value.Name;
                // This comparison is ordinal while the dictionary ignores case, so a case-only
                // rename removes and re-adds the same key. A new name already used by another
                // element throws before anything changes.
                if (!name.Equals(this.elements[index].Name, StringComparison.Ordinal))
                {
                    if (this.namesToIndices.TryGetValue(name, out int existing) && existing != index)
                        throw new ArgumentException($"An element with the name '{name}' already exists.", nameof(value));

                    this.namesToIndices.Remove(this.elements[index].Name);
                    this.namesToIndices.Add(name, index);
                }

                this.elements[index] = value;
            }
        }

        /// <summary>
        /// Gets or sets the <typeparamref name="T" /> with the specified name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>The item with the specified name.</returns>
        public T this[string name]
        {
            get => this[this.NameToIndex(name)];
            set => this[this.NameToIndex(name)] = value;
        }

        /// <summary>
        /// Gets the <typeparamref name="T" /> with the specified name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if an item with the specified name is found, <c>false</c> otherwise.</returns>
        public bool TryGetValue(string name, out T value)
        {
            if (this.TryGetIndex(name, out int index))
            {
                value = this[index];
                return true;
            }
            else
            {
                value = default!;
                return false;
            }
        }

        /// <summary>
        /// Adds an item to the <see cref="ICollection{T}"/>.
        /// </summary>
        /// <param name="item">
        /// The object to add to the <see cref="ICollection{T}"/>.
        /// </param>
        /// <exception cref="ArgumentNullException"><paramref name="item" /> is <c>null</c>.</exception>
        public void Add(T item)
        {
            if (item is null)
                throw new ArgumentNullException(nameof(item));

            string key = item.Name;
            // The dictionary is updated first so a duplicate name throws before the list changes.
            this.namesToIndices.Add(key, this.elements.Count);
            this.elements.Add(item);
        }

        /// <summary>
        /// Inserts an item to the <see cref="IList{T}"/> at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which <paramref name="item"/> should be inserted.</param>
        /// <param name="item">The object to insert into the <see cref="IList{T}"/>.</param>
        /// <returns>
        /// The is no return value.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="item" /> is <c>null</c>.</exception>
        public void Insert(int index, T item)
        {
            if (item is null)
                throw new ArgumentNullException(nameof(item));

            var name = item.Name;
            // Adding the name first rejects duplicates before anything moves; every element after
            // the insert point shifts by one, so its index is rewritten below.
            this.namesToIndices.Add(name, index);
            this.elements.Insert(index, item);
            // Starts at index + 1 because the inserted item already got its index; this costs O(n)
            // per insert.
            for (int n = this.elements.Count, i = checked(index + 1); i < n; i = checked(i + 1))
            {
                this.namesToIndices[this.elements[i].Name] = i;
            }
        }

        /// <summary>
        /// Removes the <see cref="IList{T}"/> item at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the item to remove.</param>
        /// <returns>
        /// The is no return value.
        /// </returns>
        public void RemoveAt(int index)
        {
            var name = this.elements[index].Name;
            this.namesToIndices.Remove(name);
            this.elements.RemoveAt(index);
            // Elements after the removed one have moved down by one, so their indices are
            // rewritten starting at the vacated position.
            for (int n = this.elements.Count, i = index; i < n; i = checked(i + 1))
            {
                this.namesToIndices[this.elements[i].Name] = i;
            }
        }

        /// <summary>
        /// Removes the specified named item.
        /// </summary>
        /// <param name="name">The item name.</param>
        public void RemoveAt(string name)
        {
            // Throws KeyNotFoundException without the friendlier message NameToIndex gives.
            int index = this.namesToIndices[name];
            this.RemoveAt(index);
        }

        /// <summary>
        /// Removes the first occurrence of a specific object from the
        /// <see cref="ICollection{T}"/>.
        /// </summary>
        /// <param name="item">The object to remove from the <see cref="ICollection{T}"/>.</param>
        /// <returns>
        /// true if <paramref name="item"/> was successfully removed from the
        /// <see cref="ICollection{T}"/> otherwise, false. This method also
        /// returns false if <paramref name="item"/> is not found in the
        /// original <see cref="ICollection{T}"/> .
        /// </returns>
        public bool Remove(T item)
        {
            // Matches items through the list's equality, not by name.
            int index = this.IndexOf(item);
            if (0 <= index)
            {
                this.RemoveAt(index);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Switches the places.
        /// </summary>
        /// <param name="i">The i index.</param>
        /// <param name="j">The j index.</param>
        public void SwitchPlaces(int i, int j)
        {
            T itemI = this.elements[i], itemJ = this.elements[j];
            this.elements[i] = itemJ;
            this.elements[j] = itemI;
            // Names are unchanged by a swap, so only the two index entries need updating.
            this.namesToIndices[itemI.Name] = j;
            this.namesToIndices[itemJ.Name] = i;
        }
    }
}
