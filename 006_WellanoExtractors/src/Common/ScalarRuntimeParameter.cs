/*
 * Describes a single-valued parameter of one RuntimeParameterType, with a display label per type
 * and a JSON form that holds just that type. The static New factories create the generic subclass,
 * which also carries a callback for the default value. The name is not part of this object's own
 * JSON; ScalarRuntimeParameterSet stores it as the property key.
 */
using System;
using Wellano.Common;
using Wellano.Json;

namespace Wellano.Extractors.Common;

public partial class ScalarRuntimeParameter : RuntimeParameter
{
    public static string GetTypeDescription(in RuntimeParameterType type)
    {
        return type switch
        {
            RuntimeParameterType.String => "Text",
            RuntimeParameterType.Number => "Number",
            RuntimeParameterType.Flag => "Flag",
            RuntimeParameterType.Binary => "Binary",
            _ => string.Empty,
        };
    }

    public RuntimeParameterType Type { get; set; }

    public override string TypeDescription => GetTypeDescription(Type);

    /// <summary>
    /// Creates an unnamed scalar, as used where only the type matters, such as a list's scalar
    /// template.
    /// </summary>
    internal ScalarRuntimeParameter() : this(string.Empty) { }

    public ScalarRuntimeParameter(in string name, in RuntimeParameterType type) : this(name, string.Empty, type) { }

    public static ScalarRuntimeParameter<string> NewString(in string name, in string description, in Func<string?> getDefaultValue)
        => new(name, description, RuntimeParameterType.String, getDefaultValue);

    /// <summary>
    /// The int from the callback is wrapped in a new Number each time the default is read, not once
    /// here.
    /// </summary>
    public static ScalarRuntimeParameter<Number> NewNumber(in string name, in string description, Func<int> getDefaultValue)
        => new(name, description, RuntimeParameterType.Number, () => new Number(getDefaultValue()));

    public static ScalarRuntimeParameter<bool> NewFlag(in string name, in string description, in Func<bool> getDefaultValue)
        => new(name, description, RuntimeParameterType.Flag, getDefaultValue);

    public override bool ReadJson(JsonReader reader)
    {
        if (reader is null)
        {
            throw new ArgumentNullException(nameof(reader));
        }

        if (!reader.ReadObjectStart())
        {
            return false;
        }

        for (var name = reader.ReadName(); name != null; name = reader.ReadName())
        {
            if (name == "type")
            {
                var typeString = reader.ReadString();
                // "Integer", matched in any case, maps to Number. Any other text goes to
                // Enum.Parse, which throws if it does not match a RuntimeParameterType.
                Type = "Integer".Equals(typeString, StringComparison.OrdinalIgnoreCase) ? RuntimeParameterType.Number : (RuntimeParameterType)Enum.Parse(typeof(RuntimeParameterType), typeString);
            }
        }

        return true;
    }

    public override void WriteJson(JsonWriter writer)
    {
        if (writer is null)
        {
            throw new ArgumentNullException(nameof(writer));
        }

        writer.WriteObjectStart();
        writer.Write("type", Type);
        writer.WriteObjectEnd();
    }
}
