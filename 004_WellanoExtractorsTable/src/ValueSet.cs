/*
 * Holds the list operand of IN and NOT IN, either as string or number values kept as text or as a
 * SELECT subquery. ToString renders it as a parenthesised list. WriteJsonFields stores only the
 * statement for SELECT sets and only the values otherwise, and ReadJsonProperty reads back the
 * same field names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Wellano.Extractors.Common;
using Wellano.Json;

namespace Wellano.Extractors.Table
{
	public sealed class ValueSet : JsonSerializableObject, IDeepCopyable
	{
		public SetType DataType { get; private set; }

		public string SelectStatement { get; private set; }

		public IList<string> Values { get; private set; } = new List<string>();

		/// <summary>
		/// Used by JSON reading and by ObjectCopyDeep, which set the properties afterwards. Values
		/// starts as an empty list.
		/// </summary>
		internal ValueSet() { }

		private ValueSet(SetType dataType)
		{
			DataType = dataType;
			Values = new List<string>();
		}

		public ValueSet(SetType dataType, IList<string> values)
		{
			DataType = dataType;
			Values = values ?? throw new ArgumentNullException(nameof(values));
		}

		public ValueSet(string selectStatement) : this(SetType.Select)
		{
			SelectStatement = selectStatement;
		}

		public override string ToString()
		{
			switch (DataType)
			{
				case SetType.String:
					// Each element is single-quoted with its quotes doubled, and a null element
					// becomes ''. For example, A and O'B give ( 'A', 'O''B' ).
					var elementsBuilder = Values.Select(v => "'" + v?.Replace("'", "''") + "'");
					return "( " + string.Join(", ", elementsBuilder) + " )";

				case SetType.Select:
					return "( " + SelectStatement + " )";

				case SetType.Number:
					var builder = new StringBuilder();
					builder.Append("( ");
					for (var i = 0; i < Values.Count; i++)
					{

						if (i > 0)
						{
							builder.Append(", ");
						}
						// Decimal numbers are quoted as in LiteralValueBlock, so the values 1 and
						// 2.5 render as ( 1, '2.5' ).
						if (Values[i].ToString().Contains("."))
						{
							builder.Append($"'{Values[i]}'");
						}
						else
						{
							builder.Append(Values[i]);
						}
					}

					builder.Append(" )");

					return builder.ToString();
				default:
					throw new ArgumentException("Set datatype not supported.");
			}
		}

		public override void WriteJsonFields(JsonWriter writer)
		{
			if (writer == null)
			{
				throw new ArgumentNullException(nameof(writer));
			}

			base.WriteJsonFields(writer);
			writer.Write("dataType", DataType);

			if (DataType == SetType.Select)
			{
				writer.Write("selectStatement", SelectStatement);
			}
			else
			{
				writer.Write("valueSet", Values.Select(s => s.ToString()));
			}
		}

		public override void ReadJsonProperty(JsonReader reader, string member)
		{
			if (reader == null)
			{
				throw new ArgumentNullException(nameof(reader));
			}

			switch (member)
			{
				case "dataType":
					DataType = reader.ReadEnum<SetType>();
					break;

				case "selectStatement":
					SelectStatement = reader.ReadString();
					break;

				case "valueSet":
					var values = reader.ReadStrings();
					// ToList gives the set its own list instance, separate from the sequence
					// returned by the reader.
					Values = values.ToList();
					break;

				default:
					base.ReadJsonProperty(reader, member);
					break;
			}
		}

		public object ObjectCopyDeep()
		{
			var copy = new ValueSet();
			copy.DataType = DataType;
			copy.SelectStatement = this.SelectStatement;
			// The values are copied into a new list, so adding to or removing from the copy's list
			// leaves this set unchanged.
			copy.Values = this.Values.ToList();
			return copy;
		}
	}
}
