/*
 * Boolean run parameter that accepts several textual spellings; the static TryParse does the
 * conversion and the instance override stores the result only on success.
 */
using System;
using Wellano.Extractors.Common;

namespace Wellano.Connections.Parameters;

public sealed class RunParameterFlag : RunParameterBase<bool>
{
    public RunParameterFlag(string name, string description, string propertyName, bool defaultValue)
        : base(name, description, propertyName, defaultValue)
    {
    }

    public override string Type => "Flag";

    public static bool TryParse(string s, out bool parsed)
    {
        if (string.IsNullOrEmpty(s))
        {
            parsed = false;
            return false;
        }

        // Checked in order: "true"/"false", then any integer, where only positive numbers mean
        // true ("2" gives true, "0" and "-1" give false), then trimmed on/yes/off/no in any case.
        // An integer too large for int falls through and fails.
        if (bool.TryParse(s, out parsed))
        {
            return true;
        }

        if (int.TryParse(s, out var num))
        {
            parsed = num > 0;
            return true;
        }

        s = s.Trim();

        if (s.Equals("on", StringComparison.OrdinalIgnoreCase) ||
            s.Equals("yes", StringComparison.OrdinalIgnoreCase))
        {
            parsed = true;
            return true;
        }

        if (s.Equals("off", StringComparison.OrdinalIgnoreCase) ||
            s.Equals("no", StringComparison.OrdinalIgnoreCase))
        {
            parsed = false;
            return true;
        }

        // On failure parsed is left false.
        return false;
    }

    public override bool TryParse(string s)
    {
        var b = TryParse(s, out var value);
        if (b)
        {
            Value = value;
        }

        return b;
    }

    public override RuntimeParameter AsRuntimeParameter()
    {
        string name = Name;
        RuntimeParameterType scalar = RuntimeParameterType.scalar_boolean;
        return new ScalarRuntimeParameter(name, scalar);
    }
}
