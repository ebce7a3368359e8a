/*
 * Base for one selection criterion with an include/exclude sign, which turns itself into rows of
 * sign, option, low and high values. NewSelection and FromRsParamsRow build the concrete kind from
 * such values: BT and NB options give a range selection, and any other option gives a single-value
 * selection. Subclasses bind runtime parameters in ReplaceParameterReferences and fill in their
 * values in ApplyParameterValues, where scalar values are turned into text by ApplyParameterValue.
 */
using System;
using System.Globalization;
using Wellano.Common;
using Wellano.Json;
using Wellano.Logging;

namespace Wellano.Extractors.Common;

public abstract class Selection : JsonSerializableObject, IDeepCopyable
{
    /// <summary>
    /// Null reads as include. The setter stores null for true and false for false, while the
    /// constructors store the given value as is.
    /// </summary>
    private bool? include;
    public bool Include
    {
        get => include ?? true;
        set => this.include = value ? null : false;
    }

    protected Selection() { }

    protected Selection(in bool include)
    {
        this.include = include;
    }

    protected Selection(Selection template)
    {
        this.include = template.include;
    }

    public static Selection NewSelection(in string sign, in string option, in string low, in string high)
    {
        var include = sign switch
        {
            "I" => true,
            "E" => false,
            _ => throw new ArgumentOutOfRangeException(nameof(sign), sign, "Only 'I' or 'E' are allowed."),
        };
        // BT and NB both produce a range selection and differ only in the flag passed. Every other
        // option, such as EQ, produces a single-value selection that keeps only the low value.
        var isRange = option switch
        {
            "BT" => true,
            "NB" => false,
            _ => (bool?)null,
        };

        if (isRange == null)
        {
            return new SingleValueSelection(include, option, low);
        }
        else
        {
            return new ValueRangeSelection(include, isRange.Value, low, high);
        }
    }

    public abstract object ObjectCopyDeep();

    public string SignAsString()
    {
        if (!Include)
        {
            return "E";
        }

        return "I";
    }

    public delegate void AddRfcRow(in string sign, in string option, in string low, in string high);

    public abstract void AddRfcRows(AddRfcRow add);

    public static Selection FromRsParamsRow(ERPConnect.RFCStructure rsParamsRow)
    {
        if (rsParamsRow is null)
        {
            throw new ArgumentNullException(nameof(rsParamsRow));
        }

        // Columns run name, kind, sign, option, low, high. char.Parse throws unless the kind is
        // exactly one character.
        char structureTypeIndicator = char.Parse((string)rsParamsRow[1]);
        string? sign = (string)rsParamsRow[2];
        string? option = (string)rsParamsRow[3];
        string? low = (string)rsParamsRow[4];
        string? high = (string)rsParamsRow[5];

        // Select options must carry a sign, an option and a low value; none of them is defaulted.
        if (structureTypeIndicator == 'S')
        {
            if (string.IsNullOrEmpty(sign))
            {
                throw new ArgumentException("SIGN in RSPARAMS not set.");
            }
            if (string.IsNullOrEmpty(option))
            {
                throw new ArgumentException("OPTION in RSPARAMS not set.");
            }
            if (string.IsNullOrEmpty(low))
            {
                throw new ArgumentException("LOW value in RSPARAMS not set.");
            }
        }
        else if (structureTypeIndicator == 'P')
        {
            // SIGN may be empty, treat as Include
            if (string.IsNullOrEmpty(sign))
            {
                sign = "I";
            }
            // OPTION may be empty, treat as Equal
            if (string.IsNullOrEmpty(option))
            {
                option = "EQ";
            }
        }
        else
        {
            throw new NotSupportedException($"Not supported selection KIND: {structureTypeIndicator}");
        }

        // For P rows, low may still be empty here. For example, a P row with empty sign and option
        // and low "5" becomes an include EQ single-value selection for 5.
        return NewSelection(sign, option, low, high);
    }

    /// <summary>
    /// Resolves one scalar parameter through provideValue and writes its text form into target; a
    /// null parameter leaves target unchanged. Flags become "X" or a single space, numbers become
    /// invariant-culture text, and strings pass through. A value of the wrong type for Flag or
    /// Number throws, and Binary is refused.
    /// </summary>
    protected static void ApplyParameterValue(in ScalarRuntimeParameter parameter, in Func<RuntimeParameter, object> provideValue, in ILog logger, ref string target)
    {
        if (parameter is null)
        {
            return;
        }

        var value = provideValue(parameter);

        switch (parameter.Type)
        {
            case RuntimeParameterType.Flag:
                if (value is bool)
                {
                    target = (bool)value ? "X" : " ";
                }
                else
                {
                    throw new ArgumentException($"Parameter '{parameter.Name}' has to be of type bool/flag");
                }

                break;

            case RuntimeParameterType.Number:
                if (value is Number)
                {
                    target = ((Number)value).ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    throw new ArgumentException($"Parameter '{parameter.Name}' has to be of type number");
                }

                break;

            case RuntimeParameterType.Binary:
                throw new NotSupportedException("This extraction does not support binary parameters");

            case RuntimeParameterType.String:
            default:
                if (value is string asStringValue)
                {
                    target = asStringValue;
                }
                else
                {
                    // Non-string values for String or unrecognised types are converted with the
                    // invariant culture, and a null result becomes an empty string.
                    target = Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
                }
                break;
        }

        logger.WithSource("Selection").Inform($"Using parameter '{parameter.Name}' with value '{target ?? "<null>"}'");
    }

    /// <summary>
    /// Wraps the scalar set in a ComplexRuntimeParameterSet so that subclasses implement only one
    /// rebinding method.
    /// </summary>
    public void ReplaceParameterReferences(in ScalarRuntimeParameterSet newParameters) => ReplaceParameterReferences(new ComplexRuntimeParameterSet(newParameters));

    public abstract void ReplaceParameterReferences(in ComplexRuntimeParameterSet newParameters);

    public abstract void ApplyParameterValues(in Func<RuntimeParameter, object> provideValue, in ILog logger);

    public override void ReadJsonProperty(JsonReader reader, string member)
    {
        if (member == "include")
        {
            // Goes through the setter, so true is stored as null.
            Include = reader.ReadBoolean();
            return;
        }

        base.ReadJsonProperty(reader, member);
    }

    public override void WriteJsonFields(JsonWriter writer)
    {
        base.WriteJsonFields(writer);
        // Writes the raw nullable field rather than Include.
        writer.Write("include", include);
    }
}
