using Wellano.Extractors.Common;

namespace Wellano.Extractors.Table
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Represents a where condition block containing a field name / column name.
    /// </summary>
	public sealed class ColumnBlock: IWhereBlock, IDeepCopyable
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ColumnBlock"/> class.
        /// </summary>
        /// <param name="field">The table field.</param>
        public ColumnBlock(TableField field)
        {
            // A column block always has a field; null is rejected.
            Value = field ?? throw new ArgumentNullException(nameof(field));
        }

        #endregion Constructor

        #region Static content

        /// <summary>
        /// A column must be followed by a comparison operator or free SQL, not by another column or
        /// a boolean operator.
        /// </summary>
        private static readonly IEnumerable<BlockType> validTransitions = new[]
        {
            BlockType.Operator,
            BlockType.FreeSql
        };

        #endregion Static content

        #region Public methods

        /// <summary>
        /// Gets the string value.
        /// </summary>
        /// <returns>The string value.</returns>
        public string GetStringValue() => Value.Table.Name + "~" + Value.Name;

        /// <summary>
        /// Creates a deep copy of the block.
        /// </summary>
        /// <returns>The copy.</returns>
        public object ObjectCopyDeep()
        {
            // The field is copied too, so the copy does not share its TableField with the
            // original.
            return new ColumnBlock((TableField)Value.ObjectCopyDeep());
        }

        #endregion Public methods

        #region Features

        public IEnumerable<BlockType> ValidTransitions => validTransitions;
        public TableField Value { get; }

        public BlockType Type => BlockType.ColumnName;

        #endregion Features
    }
}
