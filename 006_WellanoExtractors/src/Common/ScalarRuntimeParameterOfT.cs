/*
 * Adds a default-value callback to a scalar parameter and includes the default in the parameters
 * listing. The callback runs on every read of DefaultValue, so the value reflects current state
 * rather than a snapshot.
 */
using System;
using System.Globalization;
using Wellano.Json;

namespace Wellano.Extractors.Common;

public sealed class ScalarRuntimeParameter<T> : ScalarRuntimeParameter
{
    private readonly Func<T?> getDefaultValue;

    public T? DefaultValue => getDefaultValue();

    internal ScalarRuntimeParameter(in string name, in string description, in RuntimeParameterType type, in Func<T?> getDefaultValue) : base(name, description, type)
    {
        this.getDefaultValue = getDefaultValue;
    }

    public override void WriteParametersApiJsonProperties(JsonWriter writer)
    {
        base.WriteParametersApiJsonProperties(writer);

        var defaultValue = DefaultValue;
        if (defaultValue is null)
        {
            writer.WriteNull("default");
        }
        else
        {
            // A non-null default is written as invariant-culture text, for example true becomes
            // "True".
            writer.Write("default", Convert.ToString(defaultValue, CultureInfo.InvariantCulture));
        }
    }
}
