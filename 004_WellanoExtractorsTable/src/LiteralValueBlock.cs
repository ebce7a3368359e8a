/*
 * Holds one constant in a WHERE criterion: a string, a number kept as text, a flag, or a ValueSet
 * list. TryValidate checks the stored value against its declared type. GetStringValue renders the
 * value as clause text. ObjectCopyDeep reuses scalar values and builds a new ValueSet only for
 * lists.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Wellano.Common;
using Wellano.Extractors.Common;

namespace Wellano.Extractors.Table
{
	public sealed class LiteralValueBlock : ValueBlock<object>, IValidatableBlock
	{
		public enum ValueType
		{
			String,
			Number,
			Flag,
			List
		}

		public ValueType DataType { get; }

		public override BlockType Type => BlockType.Literal;

		public override object Value { get; }

		/// <summary>
		/// Private because the public constructors tie each kind of value to a type; ObjectCopyDeep
		/// uses this one to pass the existing value and type through unchanged.
		/// </summary>
		private LiteralValueBlock(object value, ValueType dataType)
		{
			DataType = dataType;
			Value = value;
		}

		public LiteralValueBlock(string value, ValueType type) : this((object)value, type)
		{
		}

		public LiteralValueBlock(bool value) : this((object)value, ValueType.Flag)
		{
		}

		public LiteralValueBlock(ValueSet value) : this((object)value, ValueType.List)
		{
		}

		public bool TryValidate(out string error)
		{
			error = null;

			switch (DataType)
			{
				case ValueType.Number:
					var value = (string)Value;

					if (string.IsNullOrEmpty(value))
					{
						error = "Number value not set.";
						return false;
					}

					// Text is accepted when Number.TryParse succeeds with either integer or float
					// styles under the invariant culture, so the stored text does not depend on
					// the machine's locale.
					if (Number.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out _) == false
						&& Number.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out _) == false)
					{
						error = "Number value block has non numeric value.";
						return false;
					}

					break;

				case ValueType.List:
					if (Value == null)
					{
						error = "List value contains no elements.";
						return false;
					}

					var valueSet = (ValueSet)Value;

					// A SELECT-type set is judged only by its statement, and the element count is
					// checked only for string and number sets.
					if (valueSet.DataType == SetType.Select && string.IsNullOrEmpty(valueSet.SelectStatement))
					{
						error = "List value of SELECT type must have a SELECT statement defined.";
						return false;
					}

					if (DataType == ValueType.List && valueSet.DataType != SetType.Select && valueSet.Values.Any() == false)
					{
						error = "List value contains no elements";
						return false;
					}

					break;
			}

			return true;
		}

		private static string EscapeStringValue(string value)
		{
			// Each single quote is doubled so the value stays one quoted SQL literal; for example,
			// O'Neil becomes O''Neil inside the surrounding quotes.
			if (value.Contains('\''))
			{
				return value.Replace("'", "''");
			}

			return value;
		}

		public override string GetStringValue()
		{
			switch (DataType)
			{
				case ValueType.String:
					return "'" + EscapeStringValue(Value.ToString()) + "'";

				case ValueType.Number:
					// Numbers containing a dot are quoted, so 1.5 renders as '1.5' while 42 stays
					// bare. ParameterBlock and ValueSet quote decimals the same way.
					if (Value.ToString().Contains("."))
					{
						return $"'{Value}'";
					}
					else
					{
						return $"{Value}";
					}

				case ValueType.Flag:
					if ((bool)Value)
					{
						return AbapBool.True;
					}
					else
					{
						return AbapBool.False;
					}

				case ValueType.List:
					var valueSet = (ValueSet)Value;
					return valueSet?.ToString();

				default:
					throw new InvalidOperationException($"Value block datatype {DataType} not supported.");
			}
		}

		public override object ObjectCopyDeep()
		{
			switch (DataType)
			{
				case ValueType.String:
				case ValueType.Number:
				case ValueType.Flag:
					// Scalar values are reused as they are; only a List gets a fresh ValueSet, so
					// editing the copy's list leaves this block unchanged.
					return new LiteralValueBlock(Value, DataType);

				case ValueType.List:
					var newValueSet = ((ValueSet)Value).CopyDeep();
					return new LiteralValueBlock(newValueSet);

				default:
					throw new InvalidEnumArgumentException(nameof(DataType));
			}
		}
	}
}
