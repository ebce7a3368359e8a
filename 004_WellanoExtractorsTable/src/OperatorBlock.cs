/*
 * Represents the comparison operator placed between a column and a value in a WHERE criterion. It
 * renders the operator as a keyword such as EQ, LIKE or NOT IN, and it restricts which block types
 * may follow.
 */
using System;
using System.Collections.Generic;
using Wellano.Extractors.Common;

namespace Wellano.Extractors.Table
{
	public sealed class OperatorBlock : IWhereBlock, IDeepCopyable
	{
		/// <summary>
		/// An operator may be followed only by a literal, script, parameter or free SQL block.
		/// WhereBlockSequence.TryValidate checks the next block against this list, so an operator
		/// directly before a boolean operator is rejected.
		/// </summary>
		private static readonly IEnumerable<BlockType> validTransitions = new[] { BlockType.Literal, BlockType.Script, BlockType.Parameter, BlockType.FreeSql };

		public IEnumerable<BlockType> ValidTransitions => validTransitions;

		public Operator Value { get; }

		public BlockType Type => BlockType.Operator;

		public OperatorBlock(Operator option)
		{
			Value = option;
		}

		public string GetStringValue()
		{
			string retval;

			switch (Value)
			{
				case Operator.Equal:
					retval = "EQ";
					break;

				case Operator.NotEqual:
					retval = "NE";
					break;

				case Operator.LessThan:
					retval = "LT";
					break;

				case Operator.GreaterThan:
					retval = "GT";
					break;

				case Operator.LessOrEqual:
					retval = "LE";
					break;

				case Operator.GreaterOrEqual:
					retval = "GE";
					break;

				case Operator.ContainsPattern:
					retval = "LIKE";
					break;

				case Operator.NotContainsPattern:
					retval = "NOT LIKE";
					break;

				case Operator.In:
					retval = "IN";
					break;

				case Operator.NotIn:
					retval = "NOT IN";
					break;

				default:
					// An Operator value with no keyword here makes rendering throw instead of
					// emitting an empty operator.
					throw new ArgumentOutOfRangeException();
			}

			return retval;
		}

		public object ObjectCopyDeep()
		{
			return new OperatorBlock(Value);
		}
	}
}
