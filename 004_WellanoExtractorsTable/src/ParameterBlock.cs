/*
 * Stands for a runtime parameter inside a WHERE criterion. The parameter is bound by SetParameter,
 * or by ReplaceSelectionParameterReferences, which looks the name up in a parameter set.
 * ApplyParameterValue then fetches the value from a caller's provider, converts it to clause text
 * and caches it in stringValue. GetStringValue adds quoting for character parameters. The rendered
 * text only reflects the last applied value, so values must be applied before the clause is built.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Wellano.Common;
using Wellano.Extractors.Common;
using Wellano.Logging;

namespace Wellano.Extractors.Table
{
	public sealed class ParameterBlock : ValueBlock<RuntimeParameter>, IParameterizableBlock, IValidatableBlock
	{
		/// <summary>
		/// Clause text produced by the most recent ApplyParameterValue call. It is null until then,
		/// and ObjectCopyDeep carries it over to the copy.
		/// </summary>
		private string stringValue;

		public override BlockType Type => BlockType.Parameter;

		public RuntimeParameter Parameter { get; set; }

		public override RuntimeParameter Value => Parameter;

		public ParameterBlock(RuntimeParameter runtimeParameter)
		{
			Parameter = runtimeParameter;
		}

		private string CreateParameterNotSupportedMessage()
		{
			return $"Parameter `{Value.Name}` of type `{Value.GetType()}` is not supported";
		}

		/// <summary>
		/// Converts a scalar value according to the parameter's declared type. A Number of 2.5
		/// becomes '2.5' while 7 stays 7, and a bool becomes the AbapBool true or false text. For
		/// any other type, a string is kept unchanged and other values use their invariant text,
		/// with empty text as the fallback.
		/// </summary>
		private void ApplyScalarParameterValue(ScalarRuntimeParameter parameter, object value, ILog logger)
		{
			string newStringValue;
			switch (parameter.Type)
			{
				case RuntimeParameterType.Number:
					if (value is Number number)
					{
						newStringValue = number.ToString(CultureInfo.InvariantCulture);
						if (newStringValue.Contains("."))
						{
							newStringValue = "'" + newStringValue + "'";
						}
					}
					else
					{
						// A type mismatch throws before stringValue is assigned, so the previously
						// applied text stays in place.
						throw new ArgumentException("Parameter '" + Value.Name + "' has to be of type number");
					}

					break;

				case RuntimeParameterType.Flag:
					if (value is bool flag)
					{
						newStringValue = (flag ? AbapBool.True : AbapBool.False);
					}
					else
					{
						throw new ArgumentException("Parameter '" + Value.Name + "' has to be of type bool/flag");
					}

					break;

				default:
					newStringValue = ((!(value is string text)) ? (Convert.ToString(value, CultureInfo.InvariantCulture) ?? "") : text);
					break;
			}

			logger?.Log("TableExtractionDefinition", LogLevel.FilteringDetail, $"Using parameter '{Value.Name}' with value '{newStringValue}'");
			stringValue = newStringValue;
		}

		private void ApplyListParameterValue(object value, ILog logger)
		{
			if (!(value is IEnumerable<string> enumerable))
			{
				throw new ArgumentException("Parameter '" + Value.Name + "' has to be of type IEnumerable<string>");
			}

			// The enumerable is materialized once, so the logged count and the rendered values
			// come from the same pass.
			var list = enumerable.ToList();
			logger?.Log("TableExtractionDefinition", LogLevel.FilteringDetail, $"Using parameter '{Value.Name}' with {list.Count} values of type string");
			// The values are rendered as a string set, so each element is single-quoted with its
			// quotes doubled, giving for example ( 'A', 'B' ).
			ValueSet valueSet = new ValueSet(SetType.String, list);
			stringValue = valueSet.ToString();
		}

		public void ApplyParameterValue(Func<RuntimeParameter, object> valueProvider, ILog logger)
		{
			// An unbound block is skipped here rather than failing. TryValidate and GetStringValue
			// are the places that report a missing parameter.
			if (Value == null)
			{
				return;
			}

			object value = valueProvider(Value);

			switch (Value)
			{
				case ScalarRuntimeParameter parameter:
					ApplyScalarParameterValue(parameter, value, logger);
					break;

				case ListRuntimeParameter _:
					ApplyListParameterValue(value, logger);
					break;

				default:
					throw new NotSupportedException(CreateParameterNotSupportedMessage());
			}
		}

		public void SetParameter(ScalarRuntimeParameter parameter)
		{
			Parameter = parameter ?? throw new ArgumentNullException(nameof(parameter));
		}

		public void ReplaceSelectionParameterReferences(ComplexRuntimeParameterSet parameters)
		{
			var parameter = Parameter;
			if (parameter == null)
			{
				return;
			}

			// A name with no match in the set unbinds the block by setting Parameter to null, so
			// TryValidate afterwards reports "Parameter is not defined."
			Parameter = parameters.TryGetValue(parameter.Name, out var param) ? param : null;
		}

		public bool TryValidate(out string error)
		{
			error = null;

			if (Value == null)
			{
				error = "Parameter is not defined.";
				return false;
			}

			return true;
		}

		public override string GetStringValue()
		{
			string retval;

			switch (Value)
			{
				case ScalarRuntimeParameter scalarRuntimeParameter:
					switch (scalarRuntimeParameter.Type)
					{
						case RuntimeParameterType.Char:
							// Character values are quoted here rather than when applied, with
							// inner quotes doubled. If no value was applied, the output is just
							// ''.
							retval = "'" + stringValue?.Replace("'", "''") + "'";
							break;

						case RuntimeParameterType.Number:
						case RuntimeParameterType.Flag:
							retval = stringValue;
							break;

						default:
							throw new NotSupportedException(CreateParameterNotSupportedMessage());
					}

					break;

				case ListRuntimeParameter _:
					retval = stringValue;
					break;

				case null:
					throw new InvalidOperationException("Parameter block has no parameter assigned.");

				default:
					throw new NotSupportedException(CreateParameterNotSupportedMessage());
			}

			return retval;
		}

		public override object ObjectCopyDeep()
		{
			var parameter = Value;

			RuntimeParameter copyParameter;
			if (parameter is null)
			{
				copyParameter = null;
			}
			else
			{
				copyParameter = parameter.CopyDeep();
			}

			// The cached clause text is copied as well, so a copy taken after values were applied
			// renders the same text.
			return new ParameterBlock(copyParameter) { stringValue = stringValue };
		}
	}
}
