/*
 * Carries free SQL text that is inserted into the WHERE clause unchanged. Validation only requires
 * the text to be non-empty, and any block type may follow it.
 */
using System.Collections.Generic;
using System.Linq;
using Wellano.Extractors.Common;

namespace Wellano.Extractors.Table
{
	public sealed class SqlBlock : IWhereBlock, IDeepCopyable, IValidatableBlock
	{
		/// <summary>
		/// Every BlockType value is listed, so a free SQL block never fails the transition check
		/// against the block after it.
		/// </summary>
		private static readonly IEnumerable<BlockType> validTransitions = System.Enum.GetValues(typeof(BlockType)).Cast<BlockType>();

		public IEnumerable<BlockType> ValidTransitions => validTransitions;

		public string Value { get; }

		public BlockType Type => BlockType.FreeSql;

		public SqlBlock(string sql)
		{
			Value = sql;
		}

		public bool TryValidate(out string error)
		{
			if (Value is null || string.IsNullOrEmpty(Value.ToString()))
			{
				error = "Custom SQL is not defined.";
				return false;
			}

			error = string.Empty;
			return true;
		}

		public string GetStringValue()
		{
			return Value;
		}

		public object ObjectCopyDeep()
		{
			return new SqlBlock(Value);
		}
	}
}
