/*
 * Converts single WHERE blocks to and from JSON. Each block is written as an array that starts
 * with its BlockType name, followed by its data: column text, an operator or parameter name, SQL
 * text, a typed literal, or a nested group sequence. Deserialize reads the type first and rebuilds
 * the matching block, handing groups to GroupBlock.ReadJson.
 */
using System;
using Wellano.Extractors.Common;
using Wellano.Json;

namespace Wellano.Extractors.Table
{
	internal static class WhereBlockSerializer
	{
		public static void Serialize(IWhereBlock block, JsonWriter writer)
		{
			if (block == null)
			{
				throw new ArgumentNullException(nameof(block));
			}

			if (writer == null)
			{
				throw new ArgumentNullException(nameof(writer));
			}

			writer.WriteArrayStart();
			writer.Write(block.Type.ToString());

			switch (block)
			{
				case ColumnBlock column:
					writer.Write(column.GetStringValue());
					break;

				case OperatorBlock operatorBlock:
					writer.Write(operatorBlock.Value.ToString());
					break;

				case LiteralValueBlock literalValueBlock:
					SerializeLiteralValueBlock(literalValueBlock, writer);
					break;

				case SqlBlock sqlBlock:
					writer.Write(sqlBlock.Value);
					break;

				case BooleanOperatorBlock booleanOperatorBlock:
					writer.Write(booleanOperatorBlock.Value.ToString());
					break;

				case ParameterBlock parameterBlock:
					// Only the parameter's name is stored, and an unbound block writes empty text.
					writer.Write(parameterBlock.Value?.Name ?? string.Empty);
					break;

				case GroupBlock group:
					writer.WriteNewMemberOrElement();
					group.WriteJson(writer);
					break;

				default:
					throw new ArgumentException(nameof(block));
			}

			writer.WriteArrayEnd();
		}

		public static bool Deserialize(JsonReader reader, out IWhereBlock whereBlock)
		{
			if (reader == null)
			{
				throw new ArgumentNullException(nameof(reader));
			}

			IWhereBlock newBlock = null;
			var type = reader.ReadEnum<BlockType>();
			switch (type)
			{
				case BlockType.ColumnName:
					var serializedColumn = reader.ReadString();
					// The stored column text is split on ~ into table and column, so T~C gives
					// table T and column C. Text without a ~ throws at the [1] index.
					var tableName = serializedColumn.Split('~')[0];
					var columnName = serializedColumn.Split('~')[1];
					var table = new Table(tableName);
					newBlock = new ColumnBlock(new TableField(table, columnName));
					break;

				case BlockType.Operator:
					var @operator = reader.ReadEnum<Operator>();
					newBlock = new OperatorBlock(@operator);
					break;

				case BlockType.Literal:
					newBlock = DeserializeLiteralValueBlock(reader);
					break;

				case BlockType.BoolOperator:
					var value = reader.ReadString();
					// The name is parsed with Enum.Parse, so an unknown name throws
					// ArgumentException.
					var boolOperator = (BooleanOperator)Enum.Parse(typeof(BooleanOperator), value);
					newBlock = new BooleanOperatorBlock(boolOperator);
					break;

				case BlockType.FreeSql:
					var sql = reader.ReadString();
					newBlock = new SqlBlock(sql);
					break;

				case BlockType.Parameter:
					var paramName = reader.ReadString();
					var paramType = RuntimeParameterType.Char; // we don't care because only parameter name counts when de-serializing
					// The Char type is provisional: ReplaceSelectionParameterReferences later
					// replaces this parameter with the one of the same name from the runtime set,
					// or with null if none exists.
					newBlock = new ParameterBlock(new ScalarRuntimeParameter(ref paramName, ref paramType));
					break;

				case BlockType.Group:
					reader.Skip();
					var group = new GroupBlock();
					group.ReadJson(reader);
					newBlock = group;
					break;
			}

			// Types with no case above, such as Script, leave newBlock null, so the method returns
			// false and the caller throws.
			whereBlock = newBlock;
			return newBlock != null;
		}

		private static LiteralValueBlock DeserializeLiteralValueBlock(JsonReader reader)
		{
			var dataType = reader.ReadEnum<LiteralValueBlock.ValueType>();
			switch (dataType)
			{
				case LiteralValueBlock.ValueType.String:
				case LiteralValueBlock.ValueType.Number:
					var value = reader.ReadString();
					return new LiteralValueBlock(value, dataType);

				case LiteralValueBlock.ValueType.Flag:
					var valueFlag = reader.ReadBoolean();
					return new LiteralValueBlock(valueFlag);

				// List is the only remaining type. It is read as an object holding one ValueSet
				// under a name, mirroring SerializeLiteralValueBlock.
				default:
					reader.ReadObjectStart();
					reader.ReadName();
					var setValue = new ValueSet();
					setValue.ReadJson(reader);
					reader.ReadObjectEnd();
					return new LiteralValueBlock(setValue);
			}
		}

		private static void SerializeLiteralValueBlock(LiteralValueBlock block, JsonWriter writer)
		{
			writer.Write(block.DataType.ToString());
			switch (block.DataType)
			{
				case LiteralValueBlock.ValueType.String:
				case LiteralValueBlock.ValueType.Number:
					// Number literals are stored as their text, the same form the string
					// constructor rebuilds them from.
					writer.Write(block?.Value?.ToString() ?? string.Empty);
					break;

				case LiteralValueBlock.ValueType.Flag:
					writer.Write((bool)block.Value);
					break;

				default:
					writer.WriteNewMemberOrElement();
					writer.WriteObjectStart();
					writer.Write("valueSet", (ValueSet)block.Value);
					writer.WriteObjectEnd();
					break;
			}
		}
	}
}
