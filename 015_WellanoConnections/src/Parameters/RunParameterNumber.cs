/*
 * Integer run parameter; the static TryParse converts text with int.TryParse and the instance
 * override stores the result only on success, keeping the previous value otherwise.
 */
using Wellano.Extractors.Common;

namespace Wellano.Connections.Parameters;

public sealed class RunParameterNumber : RunParameterBase<int>
{
    public RunParameterNumber(string name, string description, string propertyName, int defaultValue)
        : base(name, description, propertyName, defaultValue)
    {
    }

    public override string Type => "Number";

    public static bool TryParse(string s, out int parsed)
    {
        if (string.IsNullOrEmpty(s))
        {
            parsed = 0;
            return false;
        }

        // Uses the current culture; out-of-range text such as "2147483648" fails and reports 0.
        if (int.TryParse(s, out var num))
        {
            parsed = num;
            return true;
        }

        parsed = 0;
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
        RuntimeParameterType scalar = RuntimeParameterType.scalar_integer;
        // Exposed to the runtime as a scalar integer.
        return new ScalarRuntimeParameter(name, scalar);
    }
}
