using Wellano.Extractors.Common;

namespace Wellano.Extractors.Table
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    /// Represents a where condition block containing a boolean operator.
    /// </summary>
    public sealed class BooleanOperatorBlock : IWhereBlock, IDeepCopyable
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="BooleanOperatorBlock"/> class.
        /// </summary>
        /// <param name="op">The <see cref="BooleanOperator"/>.</param>
        public BooleanOperatorBlock(BooleanOperator op)
        {
            Value = op;
        }

        #endregion Constructor

        #region Static content

        /// <summary>
        /// A boolean operator may be followed by a column, free SQL or a group, but never by
        /// another operator.
        /// </summary>
        private static readonly IEnumerable<BlockType> validTransitions = new[]
        {
            BlockType.ColumnName,
            BlockType.FreeSql,
            BlockType.Group
        };

        #endregion Static content

        #region Public methods

        /// <summary>
        /// Gets the string value.
        /// </summary>
        /// <returns>The string value.</returns>
        public string GetStringValue()
        {
            // The NOT variants render as two words; for example, AndNot gives "AND NOT". An
            // undefined enum value throws InvalidEnumArgumentException.
            switch (Value)
            {
                case BooleanOperator.AndNot:
                    return "AND NOT";
                case BooleanOperator.OrNot:
                    return "OR NOT";
                case BooleanOperator.And:
                    return "AND";
                case BooleanOperator.Or:
                    return "OR";
                default:
                    throw new InvalidEnumArgumentException();
            }
        }

        /// <summary>
        /// Creates a deep copy of the block.
        /// </summary>
        /// <returns>The copy.</returns>
        public object ObjectCopyDeep()
        {
            // The block holds only an enum value, so a new block with the same value is a full
            // copy.
            return new BooleanOperatorBlock(Value);
        }

        #endregion Public methods

        #region Features

        public IEnumerable<BlockType> ValidTransitions => validTransitions;
        public BooleanOperator Value { get; }
        public BlockType Type => BlockType.BoolOperator;

        #endregion Features
    }
}
