/*
 * Base for blocks holding a typed value. Every value block shares one transition list: it may be
 * followed only by free SQL or a boolean operator, and WhereBlockSequence.TryValidate enforces
 * this.
 */
using System.Collections.Generic;
using Wellano.Extractors.Common;

namespace Wellano.Extractors.Table
{
	public abstract class ValueBlock<T> : IWhereBlock, IDeepCopyable
	{
		public abstract BlockType Type { get; }

		public abstract T Value { get; }

		public IEnumerable<BlockType> ValidTransitions => validTransitions;

		public abstract string GetStringValue();

		private static readonly IEnumerable<BlockType> validTransitions = new[] { BlockType.FreeSql, BlockType.BoolOperator };

		protected ValueBlock()
		{
		}

		public abstract object ObjectCopyDeep();
	}
}
