/*
 * Describes why a WHERE sequence failed validation: a message, an optional tip, the offending
 * block and its 1-based position. TryValidate shifts that position for errors found inside nested
 * groups.
 */
using System;
using Wellano.Common;

namespace Wellano.Extractors.Table
{
	public sealed class WhereValidationError
	{
		public IWhereBlock Block { get; }

		public int BlockNumber { get; internal set; }

		public string Message { get; }

		public string Tip { get; }

		/// <summary>
		/// Only this constructor allows an empty message and leaves Block null.
		/// </summary>
		public WhereValidationError(string message)
		{
			Message = message;
		}

		public WhereValidationError(string message, IWhereBlock block, int blockNumber)
		{
			if (string.IsNullOrEmpty(message))
			{
				throw new ArgumentNullOrEmptyException(nameof(message));
			}

			Message = message;
			Block = block ?? throw new ArgumentNullException(nameof(block));
			BlockNumber = blockNumber;
		}

		public WhereValidationError(string message, string tip, IWhereBlock block, int blockNumber) : this(message, block, blockNumber)
		{
			if (string.IsNullOrEmpty(tip))
			{
				throw new ArgumentNullOrEmptyException(nameof(tip));
			}

			Tip = tip;
		}
	}
}
