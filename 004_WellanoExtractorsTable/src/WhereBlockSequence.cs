/*
 * An ordered list of WHERE blocks that forms one criterion expression. TryValidate first checks
 * nested groups, then each block's own rule, the allowed start and end blocks, and each transition
 * to the next block. ToWhereClause joins the blocks' rendered text with single spaces. Parameter
 * blocks are bound through ReplaceSelectionParameterReferences and must be filled through
 * ApplyParameterValues before rendering. The JSON methods store the list as an array of per-block
 * arrays built by WhereBlockSerializer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Wellano.Common;
using Wellano.Extractors.Common;
using Wellano.Json;
using Wellano.Logging;

namespace Wellano.Extractors.Table
{
	public sealed class WhereBlockSequence : List<IWhereBlock>, IJsonSerializable, IDeepCopyable
	{
		/// <summary>
		/// A sequence must open with a column, free SQL or a group. It must close with a literal,
		/// parameter, free SQL or group, so a sequence ending on an operator or a boolean operator
		/// is rejected.
		/// </summary>
		private readonly BlockType[] validStartBlocks = new[] { BlockType.ColumnName, BlockType.FreeSql, BlockType.Group };
		private readonly BlockType[] validEndBlocks = new[] { BlockType.Literal, BlockType.Parameter, BlockType.FreeSql, BlockType.Group };

		public string ToWhereClause()
		{
			// An empty sequence renders as empty text; this check also keeps the Last call below
			// from running on an empty list.
			if (Count == 0)
			{
				return string.Empty;
			}

			// we build the where clause for SQL-statement like that
			// WHERE
			// COLUMN_1 EQ literalValue

			var builder = new StringBuilder();
			var lastBlock = this.Last();
			foreach (IWhereBlock block in this)
			{
				builder.Append(block.GetStringValue());
				// Spaces go only between blocks, so blocks rendering A, EQ and 5 give A EQ 5 with
				// no trailing space.
				if (block != lastBlock)
				{
					builder.Append(" ");
				}
			}

			return builder.ToString();
		}

		public bool TryValidate(out WhereValidationError error)
		{
			// Groups are checked before this level's blocks, so an error inside a group is
			// reported even when this level also has one.
			foreach (IWhereBlock block in this.Where(b => b is GroupBlock))
			{
				GroupBlock group = (GroupBlock)block;
				if (!group.Value.TryValidate(out WhereValidationError groupError))
				{
					// The group's error number counts from inside the group. Adding the group's
					// 1-based position makes it point into this sequence: block 2 of the group at
					// index 2 (position 3) is reported as 5.
					groupError.BlockNumber += (IndexOf(block) + 1);
					error = groupError;
					return false;
				}
			}

			for (var i = 0; i < Count; i++)
			{
				var block = this[i];
				var blockNumber = i + 1;

				// A block's own check runs before the positional checks, so an invalid value is
				// reported even where the order is also wrong.
				if (block is IValidatableBlock validatableBlock && !validatableBlock.TryValidate(out var validationError))
				{
					error = new WhereValidationError(validationError, block, blockNumber);
					return false;
				}

				if (i == 0)
				{
					if (validStartBlocks.Contains(block.Type) == false)
					{
						error = new WhereValidationError("Invalid start block.", "Valid start blocks are " + string.Join(", ", validStartBlocks), block, blockNumber);
						return false;
					}
				}
				else
				{
					// A list literal or list parameter is accepted only directly after IN or NOT
					// IN. The resulting error points at the preceding block's number.
					var isListBlock = block is LiteralValueBlock literalValueBlock && literalValueBlock.DataType == LiteralValueBlock.ValueType.List;
					var isListParameterBlock = block is ParameterBlock parameterBlock && parameterBlock.Parameter is ListRuntimeParameter;
					if (isListBlock || isListParameterBlock)
					{
						var predecessorBlock = this[i - 1];
						var precedesInOperator = predecessorBlock is OperatorBlock operatorBlock && (operatorBlock.Value == Operator.In || operatorBlock.Value == Operator.NotIn);
						if (!precedesInOperator)
						{
							error = new WhereValidationError($"Invalid transition from {predecessorBlock.Type} to {block.Type}", "Value or parameter blocks with type LIST must be preceded by an IN or NOT IN operator", block, blockNumber - 1);
							return false;
						}
					}
				}

				// The last block is checked against the end list instead of against a following
				// block.
				if (i + 1 >= Count)
				{
					// this is the last block in the clause

					if (validEndBlocks.Contains(block.Type) == false)
					{
						error = new WhereValidationError("Invalid end block of criteria.", "Valid end blocks are " + string.Join(", ", validEndBlocks), block, blockNumber);
						return false;
					}
				}
				else
				{
					// this is not the last block in the clause
					// check if current block can transition to next block
					var nextBlock = this[i + 1];
					// The allowed set comes from the current block, so an OperatorBlock followed
					// by a BoolOperator fails here.
					if (block.ValidTransitions.Contains(nextBlock.Type) == false)
					{
						error = new WhereValidationError($"Invalid transition from {block.Type} to {nextBlock.Type}", $"Valid transitions from {block.Type} block are {string.Join(", ", block.ValidTransitions)}", nextBlock, blockNumber + 1);
						return false;
					}

					// This narrows the general transition rule: after IN or NOT IN, a scalar
					// literal or scalar parameter passes ValidTransitions but is rejected here.
					bool precedesListValue = block is OperatorBlock operatorBlock && (operatorBlock.Value == Operator.In || operatorBlock.Value == Operator.NotIn);
					if (precedesListValue)
					{
						bool followsListValueLiteral = nextBlock is LiteralValueBlock literalValueBlock && literalValueBlock.DataType == LiteralValueBlock.ValueType.List;
						bool followsListValueParameter = nextBlock is ParameterBlock parameterBlock && parameterBlock.Parameter is ListRuntimeParameter;
						bool followsListValueSql = nextBlock is SqlBlock;

						if (!(followsListValueLiteral || followsListValueParameter || followsListValueSql))
						{
							error = new WhereValidationError($"Invalid transition from {block.Type} to {nextBlock.Type}", "IN and NOT IN operators must be followed by a value block of type LIST, an SQL block or a parameter block with a list parameter assigned", nextBlock, blockNumber + 1);
							return false;
						}
					}
				}
			}

			error = null;
			return true;
		}

		public void ReplaceSelectionParameterReferences(ComplexRuntimeParameterSet runtimeParameters)
		{
			foreach (var parameterizableBlock in this.OfType<IParameterizableBlock>())
			{
				parameterizableBlock.ReplaceSelectionParameterReferences(runtimeParameters);
			}
		}

		public void ApplyParameterValues(Func<RuntimeParameter, object> provideValue, ILog logger)
		{
			foreach (var parameterizableBlock in this.OfType<IParameterizableBlock>())
			{
				parameterizableBlock.ApplyParameterValue(provideValue, logger);
			}
		}

		public void ApplyScalarParameterValues(Func<ScalarRuntimeParameter, object> provideValue, ILog logger)
		{
			ApplyParameterValues(param =>
			{
				var scalarParam = param as ScalarRuntimeParameter;
				// Non-scalar parameters receive null from this wrapper, so any list parameter
				// block present then throws in ApplyListParameterValue.
				return scalarParam != null ? provideValue(scalarParam) : null;
			}, logger);
		}

		public bool ReadJson(JsonReader reader)
		{
			if (reader == null)
			{
				throw new ArgumentNullException(nameof(reader));
			}

			reader.ReadArray(r =>
		   {
			   while (r.ReadArray(b =>
				{
					if (WhereBlockSerializer.Deserialize(b, out var block))
					{
						Add(block);

						// Only non-group blocks have their array end read at this point; group
						// blocks skip this step.
						if (!(block is GroupBlock))
						{
							reader.ReadArrayEnd();
						}
					}
					else
					{
						// An unreadable block aborts the whole read instead of being dropped.
						throw new JsonException("Can't read where block from json.");
					}

					return false;
				}))
			   {
			   }
			   return false;
		   });

			return true;
		}

		public void WriteJson(JsonWriter writer)
		{
			if (writer == null)
			{
				throw new ArgumentNullException(nameof(writer));
			}

			writer.WriteArrayStart();
			foreach (var block in this)
			{
				writer.WriteNewMemberOrElement();
				WhereBlockSerializer.Serialize(block, writer);
			}
			writer.WriteArrayEnd();
		}

		public object ObjectCopyDeep()
		{
			var sequence = new WhereBlockSequence();

			// The new sequence is filled with each block's CopyDeep result instead of sharing
			// block instances with this one.
			sequence.AddRange(this.Select(block => block.CopyDeep()));

			return sequence;
		}
	}
}
