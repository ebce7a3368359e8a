/*
 * Run parameter whose value is a member of enum T, parsed from its name without regard to case.
 */
using System;
using Wellano.Extractors.Common;

namespace Wellano.Connections.Parameters;

public sealed class RunParameterEnum<T> : RunParameterBase<T>
    where T : struct, IConvertible
{
    public RunParameterEnum(string name, string description, string propertyName, T defaultValue)
        : base(name, description, propertyName, defaultValue)
    {
    }

    public override string Type => "Enum";

    public override bool TryParse(string s)
    {
        if (string.IsNullOrEmpty(s))
        {
            return false;
        }

        try
        {
            // Enum.Parse throws ArgumentException for unknown names or when T is not an enum; that
            // case returns false and keeps the old value.
            Value = (T)Enum.Parse(typeof(T), s, true);
            return true;
        }
        catch (ArgumentException)
        {
            return false;
        }
    }

    public override RuntimeParameter AsRuntimeParameter()
    {
        throw new NotSupportedException();
    }
}
