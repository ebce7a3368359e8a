/*
 * Represents a selection of discrete values, each emitted as an equality row, where the values are
 * either stored directly or taken at run time from a list parameter. ReplaceParameterReferences
 * rebinds the parameter by name to one from a new set. ApplyParameterValues then asks a callback
 * for that parameter's value and replaces Values with the result. JSON holds either the literal
 * values or only the parameter name, never both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Wellano.Common;
using Wellano.Json;
using Wellano.Logging;

namespace Wellano.Extractors.Common;

public sealed class ListSelection : Selection
{
    public IList<string> Values { get; private set; }

    public ListRuntimeParameter? RuntimeParameter { get; set; }

    public override void ApplyParameterValues(in Func<RuntimeParameter, object> provideValue, in ILog logger)
    {
        // Without a bound parameter, the stored Values stay as they are.
        if (RuntimeParameter is null)
        {
            return;
        }

        object paramState = provideValue(RuntimeParameter);

        string paramName = RuntimeParameter.Name;
        if (paramState is not IEnumerable<string> stringValuesSource)
        {
            // Names the received type in the error, or "<null>" when the callback returned null.
            string typeName = paramState is null ? "<null>" : paramState.GetType().ToString();
            throw new InvalidOperationException($"Expected IEnumerable<string> for list parameter {paramName} but received '{typeName}'");
        }

        // The sequence is materialised once, so the logged count and the stored values come from
        // the same enumeration.
        string[] stringValues = stringValuesSource.ToArray();

        logger.WithSource("Selection").Inform($"Using parameter '{paramName}' ({stringValues.Length} elements)");
        Values = stringValues;
    }

    public override void ReplaceParameterReferences(in ComplexRuntimeParameterSet newParameters)
    {
        // Rebinding goes by name only, so the name-only placeholder created while reading becomes
        // the matching parameter from the new set. The cast requires that match to be a
        // ListRuntimeParameter.
        RuntimeParameter = (ListRuntimeParameter?)newParameters.GetParameterOrNull(RuntimeParameter?.Name);
    }

    public ListSelection()
    {
        Values = new List<string>();
    }

    internal ListSelection(in bool include, in IList<string> values) : base(include)
    {
        Values = values;
    }

    private ListSelection(ListSelection template) : base(template)
    {
        Values = template.Values;
        RuntimeParameter = template.RuntimeParameter;
    }

    public override object ObjectCopyDeep() => new ListSelection(this);

    public override void AddRfcRows(AddRfcRow add)
    {
        // Every value becomes its own row with option EQ and an empty high bound, all sharing this
        // selection's sign. For example, values A and B in an excluded selection give rows (E, EQ,
        // A) and (E, EQ, B).
        var sign = SignAsString();
        foreach (var value in Values)
        {
            add(sign, "EQ", value, string.Empty);
        }
    }

    public override void ReadJsonProperty(JsonReader reader, string member)
    {
        switch (member)
        {
            case "values":
                Values = reader.ReadStrings();
                break;
            case "parameter":
                var parameterName = reader.ReadString();
                // Only the name is known at this point. ReplaceParameterReferences later uses this
                // name to find the full parameter.
                RuntimeParameter = new ListRuntimeParameter(parameterName);
                break;
            default:
                base.ReadJsonProperty(reader, member);
                break;
        }
    }

    public override void WriteJsonFields(JsonWriter writer)
    {
        base.WriteJsonFields(writer);
        // A bound parameter takes precedence: its name is written and the literal values are
        // omitted.
        if (RuntimeParameter == null)
        {
            writer.Write("values", Values);
        }
        else
        {
            writer.Write("parameter", RuntimeParameter.Name);
        }
    }
}
