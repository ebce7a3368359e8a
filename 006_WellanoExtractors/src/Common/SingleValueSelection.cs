/*
 * A single-value selection criterion made of the sign from the base class, a comparison option,
 * and either a literal value or a named runtime parameter. AddRfcRows turns it into one RFC row of
 * sign, two-letter option code, value and an empty upper bound. In JSON, a parameter name replaces
 * the value. ReplaceParameterReferences later swaps the name-only parameter for the matching one
 * from a full parameter set.
 */
using Wellano.Common;
using Wellano.Json;
using Wellano.Logging;

namespace Wellano.Extractors.Common
{
	public sealed class SingleValueSelection : Selection
	{
		private SingleSelectionOption? option;
		private string? value;
		public SingleSelectionOption Option
		{
			get => option ?? SingleSelectionOption.Equal;
			// Equal is stored as null, so JSON writes a null option for it and the getter returns
			// Equal.
			set => option = value != SingleSelectionOption.Equal ? value : null;
		}
		public string Value
		{
			get => value ?? string.Empty;
			set => this.value = StringHelper.TrimEndSpace(value);
		}
		public ScalarRuntimeParameter? RuntimeParameter { get; set; }
		public override void ApplyParameterValues(in Func<RuntimeParameter, object?> provideValue, in ILog logger)
		{
			var scalarRuntimeParameter = RuntimeParameter;
			// The backing field is passed by reference, so anything the helper assigns to it
			// bypasses the Value setter.
			ApplyParameterValue(scalarRuntimeParameter, provideValue, logger, ref value);
		}
		public override void ReplaceParameterReferences(in ComplexRuntimeParameterSet newParameters)
		{
			var complexRuntimeParameterSet = newParameters;
			var name = RuntimeParameter?.Name;
			// Looks the parameter up again by name in the new set. The explicit cast throws if the
			// parameter found is not scalar.
			RuntimeParameter = (ScalarRuntimeParameter?)complexRuntimeParameterSet.GetParameterOrNull(in name);
		}
		public SingleValueSelection()
		{
		}
		/// <summary>
		/// The RuntimeParameter reference is shared with the template, not copied.
		/// </summary>
		private SingleValueSelection(in SingleValueSelection template) : base(template)
		{
			option = template.option;
			value = template.value;
			RuntimeParameter = template.RuntimeParameter;
		}
		public override object ObjectCopyDeep() => new SingleValueSelection(this);
		/// <summary>
		/// Maps a two-letter code to the option, and any other code throws. The option is stored
		/// directly, so here Equal is stored as non-null, and the value is not trimmed.
		/// </summary>
		internal SingleValueSelection(in bool include, in string option, in string value) : base(in include)
		{
			var singleSelectionOption = option switch
			{
				"EQ" => SingleSelectionOption.Equal,
				"NE" => SingleSelectionOption.NotEqual,
				"GT" => SingleSelectionOption.GreaterThan,
				"LT" => SingleSelectionOption.LessThan,
				"GE" => SingleSelectionOption.GreaterOrEqual,
				"LE" => SingleSelectionOption.LessOrEqual,
				"CP" => SingleSelectionOption.ContainsPattern,
				"NP" => SingleSelectionOption.NotContainsPattern,
				_ => throw new ArgumentOutOfRangeException(nameof (option),
					option, "Invalid option")
			};
			this.option = singleSelectionOption;
			this.value = value;
		}
		public override void AddRfcRows(AddRfcRow add)
		{
			// Maps the option back to its code. For example, GreaterOrEqual with value "10" adds
			// (sign, "GE", "10", "").
			var singleSelectionOption = Option;
			string option;
			switch (singleSelectionOption)
			{
				case SingleSelectionOption.Equal:
					option = "EQ";
					break;
				case SingleSelectionOption.NotEqual:
					option = "NE";
					break;
				case SingleSelectionOption.GreaterThan:
					option = "GT";
					break;
				case SingleSelectionOption.LessThan:
					option = "LT";
					break;
				case SingleSelectionOption.GreaterOrEqual:
					option = "GE";
					break;
				case SingleSelectionOption.LessOrEqual:
					option = "LE";
					break;
				case SingleSelectionOption.ContainsPattern:
					option = "CP";
					break;
				case SingleSelectionOption.NotContainsPattern:
					option = "NP";
					break;
				default:
					// Reached only for numeric enum values without a name in
					// SingleSelectionOption.
					throw new InvalidOperationException(
						$"Unknown option value '{singleSelectionOption}'");
			}
			var addRfcRow = add;
			var sign = SignAsString();
			var value = Value;
			// The upper bound stays empty because a single-value row has no range.
			var high = string.Empty;
			addRfcRow(in sign, in option, in value, in high);
		}
		public override void ReadJsonProperty(JsonReader reader, string member)
		{
			switch (member)
			{
				case "option":
					Option = reader.ReadEnum<SingleSelectionOption>();
					break;
				case "value":
					Value = reader.ReadString();
					break;
				case "parameter":
					var name = reader.ReadString();
					// Creates a parameter that holds only a name; ReplaceParameterReferences
					// resolves it later.
					RuntimeParameter = new ScalarRuntimeParameter(in name);
					break;
				default:
					base.ReadJsonProperty(reader, member);
					break;
			}
		}
		public override void WriteJsonFields(JsonWriter writer)
		{
			base.WriteJsonFields(writer);
			writer.Write("option", option);
			// Exactly one of value or parameter is written, and the parameter takes precedence.
			if (RuntimeParameter == null) {
				writer.Write("value", Value);
			} else {
				writer.Write("parameter", RuntimeParameter.Name);
			}
		}
	}
}
