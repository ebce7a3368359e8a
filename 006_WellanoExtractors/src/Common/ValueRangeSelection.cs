/*
 * A range selection criterion that matches values between or outside a lower and an upper bound,
 * as RFC option BT or NB. Each bound may instead come from its own runtime parameter. Both
 * parameters are applied independently, and both are re-resolved by name through
 * ReplaceParameterReferences. Between defaults to true and is stored as null in that case.
 */
using Wellano.Common;
using Wellano.Json;
using Wellano.Logging;

namespace Wellano.Extractors.Common
{
	public sealed class ValueRangeSelection : Selection
	{
		private bool? between;
		private string? lowerValue;
		private string? upperValue;
		public bool Between
		{
			get => between ?? true;
			// True collapses to null, and only false is kept.
			set => between = value ? null : false;
		}
		public string LowerValue
		{
			get => lowerValue ?? string.Empty;
			set => lowerValue = StringHelper.TrimEndSpace(value);
		}
		public string UpperValue
		{
			get => upperValue ?? string.Empty;
			set => upperValue = StringHelper.TrimEndSpace(value);
		}
		public ScalarRuntimeParameter? LowerRuntimeParameter { get; set; }
		public ScalarRuntimeParameter? UpperRuntimeParameter { get; set; }
		public override void ApplyParameterValues(in Func<RuntimeParameter, object?> provideValue, in ILog logger)
		{
			var scalarRuntimeParameter = LowerRuntimeParameter;
			// Each bound's field is passed by reference with its own parameter, so assignments
			// skip the trimming setters.
			ApplyParameterValue(scalarRuntimeParameter, provideValue, logger, ref lowerValue);
			scalarRuntimeParameter = UpperRuntimeParameter;
			ApplyParameterValue(scalarRuntimeParameter, provideValue, logger, ref upperValue);
		}
		public override void ReplaceParameterReferences(in ComplexRuntimeParameterSet newParameters)
		{
			var complexRuntimeParameterSet = newParameters;
			var name = LowerRuntimeParameter?.Name;
			// Lower and upper are resolved separately. A bound with no parameter passes a null
			// name.
			LowerRuntimeParameter = (ScalarRuntimeParameter?)complexRuntimeParameterSet.GetParameterOrNull(in name);
			var @as = newParameters;
			name = UpperRuntimeParameter?.Name;
			UpperRuntimeParameter = (ScalarRuntimeParameter?)@as.GetParameterOrNull(in name);
		}
		public ValueRangeSelection()
		{
		}
		/// <summary>
		/// Goes through the setters, so the bounds are trimmed and Between true becomes null.
		/// Include is set through the property rather than a base constructor.
		/// </summary>
		internal ValueRangeSelection(in bool include, in bool between,
			in string lowerValue, in string upperValue)
		{
			Include = include;
			Between = between;
			LowerValue = lowerValue;
			UpperValue = upperValue;
		}
		/// <summary>
		/// Bounds are copied through their getters and setters, while the parameter references are
		/// shared with the template.
		/// </summary>
		private ValueRangeSelection(ValueRangeSelection template) : base(template)
		{
			between = template.between;
			LowerValue = template.LowerValue;
			UpperValue = template.UpperValue;
			LowerRuntimeParameter = template.LowerRuntimeParameter;
			UpperRuntimeParameter = template.UpperRuntimeParameter;
		}
		public override object ObjectCopyDeep() => new ValueRangeSelection(this);
		public override void AddRfcRows(AddRfcRow add) 
			=> add(SignAsString(), Between ? "BT" : "NB", LowerValue, UpperValue);
		public override void ReadJsonProperty(JsonReader reader, string member)
		{
			switch (member)
			{
				case "between":
					Between = reader.ReadBoolean();
					break;
				// The lower bound uses the keys "value" and "parameter", and the upper bound has
				// its own keys.
				case "value":
					LowerValue = reader.ReadString();
					break;
				case "parameter":
					var name = reader.ReadString();
					LowerRuntimeParameter = new ScalarRuntimeParameter(in name);
					break;
				case "upperValue":
					UpperValue = reader.ReadString();
					break;
				case "upperParameter":
					name = reader.ReadString();
					UpperRuntimeParameter = new ScalarRuntimeParameter(in name);
					break;
				default:
					base.ReadJsonProperty(reader, member);
					break;
			}
		}
		public override void WriteJsonFields(JsonWriter writer)
		{
			base.WriteJsonFields(writer);
			// Writes null when Between is true, because the field holds only false.
			writer.Write("between", between);
			// For each bound, a parameter name replaces its literal value.
			if (LowerRuntimeParameter == null) {
				writer.Write("value", LowerValue);
			} else {
				writer.Write("parameter", LowerRuntimeParameter.Name);
			}
			if (UpperRuntimeParameter == null) {
				writer.Write("upperValue", UpperValue);
			} else {
				writer.Write("upperParameter", UpperRuntimeParameter.Name);
			}
		}
	}
}
